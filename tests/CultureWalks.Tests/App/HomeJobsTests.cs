using System;
using System.Linq;
using Android.App;
using Xunit;

namespace CultureWalks.Tests.App
{
    /// <summary>
    /// The home screen's jobs, through the app as the host starts it.
    /// </summary>
    [Collection("Device")]
    public class HomeJobsTests
    {
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        static bool Shows(string text) => Device.WaitUntil(() => Device.Screen().Contains(text), Patience);

        static bool Logged(string name, string key, string value) => Device.WaitUntil(() =>
            Firebase.Analytics.FirebaseAnalytics.GetInstance(null).LoggedEvents.Any(e => e.Name == name && e.Parameters.GetString(key) == value), Patience);

        static void BackToMap()
        {
            Assert.True(Device.Tap("Map"));
            Assert.True(Shows("[Selected. Map.\n .]"));
        }

        [Fact]
        public void EachHomeSectionShowsAndIsTrackedAsAScreen()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Places"));
            Assert.True(Shows("Rooftop Figure"));
            Assert.True(Logged("screenview", "screenname", "Home - Points of Interest"));
            Assert.True(Device.Tap("Walks"));
            Assert.True(Shows("Laneway Art"));
            Assert.True(Logged("screenview", "screenname", "Home - Walks"));
            BackToMap();
            Assert.True(Logged("screenview", "screenname", "Home - Map"));
        }

        [Fact]
        public void InfoPageOpensFromTheApiServerInTheSheetAndCloses()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Info"));
            Assert.True(Shows("About Culture Walks"));
            Assert.True(Device.Tap("Close"));
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("About Culture Walks"), Patience));
        }

        [Fact]
        public void WalksGridFiltersByTypeAndACardOpensTheWalkIntro()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Walks"));
            Assert.True(Shows("Quay to Cathedral"));
            Assert.Contains("[Laneway Art. Murals and sculpture. Public art. 647 m. 10 min.]", Device.Screen());

            Assert.True(Device.Tap("Public art"));
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("Quay to Cathedral"), Patience));
            Assert.Contains("Laneway Art", Device.Screen());
            Assert.True(Device.Tap("All Walks"));
            Assert.True(Shows("Quay to Cathedral"));

            Assert.True(Device.Tap("Harbour Stories"));
            Assert.True(Shows("Start Walk & listen to audio guide"));
            Assert.True(Logged("walks", "poi_name", "Harbour Stories"));
            Device.Back();
            Assert.True(Shows("Quay to Cathedral"));
            BackToMap();
        }

        [Fact]
        public void PlacesAreListedAToZAndOpenTheirDetail()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Places"));
            Assert.True(Shows("Rooftop Figure"));
            var names = new[] { "Bond Store", "Customs Steps", "Lane Mural", "Old Wharf", "Rooftop Figure" };
            var screen = Device.Screen().ToList();
            Assert.Equal(names, names.OrderBy(screen.IndexOf));

            Assert.True(Device.Tap("Old Wharf"));
            Assert.True(Shows("The first timber wharf stood here. Ships unloaded wool and wheat. The wharf burned in 1890."));
            Assert.True(Logged("poi", "poi_name", "Old Wharf"));
            Device.Back();
            Assert.True(Shows("Rooftop Figure"));
            BackToMap();
        }

        [Fact]
        public void MapModeSwitchesBetweenWalkAndPlaceMarkers()
        {
            AppLaunchTests.WaitForHome();
            var style = LorroLin.CultureWalks.App.Application.Instance.MapView.Style;
            bool Visible(string id) => Device.RunOnMain(() => style.HasLayer(id) && style.GetLayer(id).Visible);

            Assert.True(Device.Tap("Points of interest"));
            Assert.True(Device.WaitUntil(() => Visible("CultureWalks-home-points-small-marker-layer") && !Visible("CultureWalks-home-tours-small-marker-layer"), Patience));
            // The map's own Walks button is the last "Walks" drawn, after the section buttons.
            Assert.True(Device.Tap("Walks", Device.Screen().Count(l => l == "Walks" || l.StartsWith("[Walks")) - 1));
            Assert.True(Device.WaitUntil(() => Visible("CultureWalks-home-tours-small-marker-layer") && !Visible("CultureWalks-home-points-small-marker-layer"), Patience));
        }
    }
}
