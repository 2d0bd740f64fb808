using System;
using System.Linq;
using Android.App;
using Xunit;

namespace CultureWalks.Tests.App
{
    [Collection("Device")]
    public class AppLaunchTests
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Waits for the app started at module load to reach its home screen.
        /// </summary>
        internal static void WaitForHome()
        {
            Assert.True(Device.WaitUntil(() => Device.TopActivity is LorroLin.CultureWalks.App.ApplicationActivity && Device.Screen().Contains("Places"), Patience), string.Join(" | ", Device.Screen()));
            // The map's walk markers are added once the style and the app data have loaded.
            Assert.True(Device.WaitUntil(() => LorroLin.CultureWalks.App.Application.Instance.MapView.Style?.HasLayer("CultureWalks-home-tours-small-marker-layer") == true, Patience));
        }

        [Fact]
        public void LaunchLoadsTheAppDataAndOpensTheHomeScreenWithItsWalks()
        {
            WaitForHome();
            Assert.Contains("[Selected. Map.\n .]", Device.Screen());

            Assert.True(Device.Tap("Walks"));
            Assert.True(Device.WaitUntil(() => Device.Screen().Contains("Quay to Cathedral"), Patience));
            var screen = Device.Screen();
            Assert.Contains("Harbour Stories", screen);
            Assert.Contains("Laneway Art", screen);
            Assert.Contains("[Selected. Walks.\n .]", screen);

            Assert.True(Device.Tap("Map"));
            Assert.True(Device.WaitUntil(() => Device.Screen().Contains("[Selected. Map.\n .]"), Patience));
        }
    }
}
