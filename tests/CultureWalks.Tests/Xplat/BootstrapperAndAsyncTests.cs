/*
 * Checks Bootstrapper, the Android host and app information, and Async's dispatch. Bootstrapper
 * keeps static state, and the library was already initialised at start-up. So each Bootstrapper
 * check loads a fresh, collectible copy of the assembly and reaches it only by reflection, using
 * that copy's types. The remaining tests use the library directly and check what the test device
 * reports, and that Async runs work on the main thread, after a delay, or in the background.
 */
using System;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Droid;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    public class BootstrapperAndAsyncTests
    {
        /// <summary>
        /// Bootstrapper is static, so each check gets a fresh copy of the library.
        /// </summary>
        static Assembly FreshXplat() => new AssemblyLoadContext(null, isCollectible: true).LoadFromAssemblyPath(typeof(Bootstrapper).Assembly.Location);

        /// <summary>
        /// Only static properties are read, so the target is null.
        /// </summary>
        static object Read(Type bootstrapper, string property) => bootstrapper.GetProperty(property).GetValue(null);

        /// <summary>
        /// Reflection wraps exceptions from the invoked getter or method in
        /// TargetInvocationException, so the inner exception is the one the library threw.
        /// </summary>
        static Exception InnerOf(Action action) => Assert.Throws<TargetInvocationException>(action).InnerException;

        [Theory]
        [InlineData("WelbeBex.Xplat.Droid.AndroidHostInfo", "AndroidSettingsStore", "AndroidAppInfo")]
        [InlineData("WelbeBex.Xplat.Generic.GenericHostInfo", "XMLSettingsStore", "GenericAppInfo")]
        public void InitRunsOnceAndPicksServicesForTheHost(string hostInfo, string settingsStore, string appInfo)
        {
            // Every type is looked up in the fresh copy. A type from the already loaded assembly
            // would not match it.
            var xplat = FreshXplat();
            var bootstrapper = xplat.GetType("WelbeBex.Xplat.Bootstrapper");
            // "+" is the reflection name for Configuration nested inside Bootstrapper.
            var configuration = Activator.CreateInstance(xplat.GetType("WelbeBex.Xplat.Bootstrapper+Configuration"));
            configuration.GetType().GetProperty("HostInfo").SetValue(configuration, Activator.CreateInstance(xplat.GetType(hostInfo)));
            var init = bootstrapper.GetMethod("Init");

            // Before Init, reading HostInfo throws.
            Assert.IsType<InvalidOperationException>(InnerOf(() => Read(bootstrapper, "HostInfo")));
            init.Invoke(null, new[] { configuration });

            // The type of HostInfo decides which settings store and app info Init creates, as each
            // InlineData row pairs them.
            Assert.Equal(settingsStore, Read(bootstrapper, "SettingsStore").GetType().Name);
            Assert.Equal(appInfo, Read(bootstrapper, "AppInfo").GetType().Name);
            // A second Init with the same configuration throws instead of running again.
            Assert.IsType<InvalidOperationException>(InnerOf(() => init.Invoke(null, new[] { configuration })));
        }

        [Fact]
        public void AndroidHostAndAppInfoDescribeTheDevice()
        {
            var host = new AndroidHostInfo();
            var app = new AndroidAppInfo();

            Assert.Equal(HostOS.Android, host.OperatingSystem);
            Assert.Equal(3, host.ScreenDensity);
            Assert.Equal((360f, 640f), (host.ScreenWidthPoints, host.ScreenHeightPoints));
            // Two separate instances report the same identifier, so it does not change from one
            // instance to the next.
            Assert.Equal(host.DeviceIdentifier, new AndroidHostInfo().DeviceIdentifier);
            Assert.False(string.IsNullOrEmpty(app.Name));
            Assert.NotEqual(new Version(0, 0, 0, 0), app.Version);
        }

        [Fact]
        public async Task AsyncRunsWorkOnMainAfterADelayAndInTheBackground()
        {
            var onMain = new TaskCompletionSource<string>();
            var afterDelay = new TaskCompletionSource<TimeSpan>();
            var inBackground = new TaskCompletionSource<string>();
            var started = DateTime.UtcNow;

            Async.DoOnMain(() => onMain.SetResult(Thread.CurrentThread.Name));
            Async.DoAfter(0.2, () => afterDelay.SetResult(DateTime.UtcNow - started));
            Async.DoInBackground(() => inBackground.SetResult(Thread.CurrentThread.Name));

            // The device's main thread is named "main". The background callback must run on some
            // other thread.
            Assert.Equal("main", await onMain.Task);
            // The delay is 0.2 seconds. 190 ms leaves 10 ms of slack for timer granularity.
            Assert.True(await afterDelay.Task >= TimeSpan.FromMilliseconds(190));
            Assert.NotEqual("main", await inBackground.Task);
        }
    }
}
