/*
 * Covers start-up and behaviour shared across screens, in two ways. Launch tests start the host
 * program as a separate dotnet process with its own data folder and API address; they read the
 * screens it prints and send commands on its standard input. The other tests act on the app
 * already running in the test process, through Device and the HomeJobsTests helpers. HostProgram
 * owns the child process and its captured error output, and its Dispose asks the child to quit
 * before killing it. Every temporary folder comes from NewDataFolder under a new GUID, so no two
 * calls share a folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Android.App;
using WelbeBex.Xplat.UI;
using Xunit;
using static CultureWalks.Tests.App.HomeJobsTests;

namespace CultureWalks.Tests.App
{
    /// <summary>
    /// Start-up and shared jobs: launches with another start run the host program as a device
    /// would, the rest go through the app the test process started.
    /// </summary>
    [Collection("Device")]
    public class StartupAndSharedJobsTests
    {
        /// <summary>
        /// Each call makes a new folder named by a fresh GUID under the system temp path and
        /// returns its full path.
        /// </summary>
        static string NewDataFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "culturewalks-tests", Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// The timeout passed to this class's waits on the in-process app.
        /// </summary>
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        /// <summary>
        /// The host program (stubs/AndroidHost) started as a device starts the app, driven through
        /// its standard input; its log is kept.
        /// </summary>
        sealed class HostProgram : IDisposable
        {
            /// <summary>
            /// The child process; its standard input and output are used directly by Screen and
            /// Dispose.
            /// </summary>
            readonly Process process;
            /// <summary>
            /// Collects the child's standard error. It is written from the process's event handler
            /// and read through Log, both under a lock on itself.
            /// </summary>
            readonly StringBuilder log = new StringBuilder();

            public HostProgram(string dataFolder, string apiBaseUrl, string programFolder = null, params string[] args)
            {
                // Input carries commands, output carries screens and error carries the log, so all
                // three are redirected.
                var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
                // Without a program folder the host is run from the test's own base directory. A
                // copy can be passed instead to run a changed install.
                start.ArgumentList.Add(Path.Combine(programFolder ?? AppContext.BaseDirectory, "CultureWalks.AndroidHost.dll"));
                foreach (var arg in args)
                    start.ArgumentList.Add(arg);
                // The data folder and API base address reach the child only through these
                // environment variables.
                start.Environment["ANDROID_DATA"] = dataFolder;
                start.Environment["CULTUREWALKS_API_BASE_URL"] = apiBaseUrl;
                process = Process.Start(start);
                // The handler is attached before BeginErrorReadLine starts the asynchronous reads,
                // so no error line arrives without a handler.
                process.ErrorDataReceived += (_, e) => { lock (log) log.AppendLine(e.Data); };
                process.BeginErrorReadLine();
            }

            /// <summary>
            /// Takes the snapshot under the same lock the error handler uses.
            /// </summary>
            public string Log { get { lock (log) return log.ToString(); } }

            /// <summary>
            /// The next screen the host prints: the first once started, else the one after the command.
            /// </summary>
            public List<string> Screen(string command = null)
            {
                // With no command, the call just reads the next screen, which on first use is the
                // start screen.
                if (command != null)
                    process.StandardInput.WriteLine(command);
                var lines = new List<string>();
                string line;
                // Skips output up to the screen marker, then collects lines until the dashed end
                // line. If the output ends first, whatever was collected is returned, possibly an
                // empty list.
                while ((line = process.StandardOutput.ReadLine()) != null && line != "--- screen ---") { }
                while ((line = process.StandardOutput.ReadLine()) != null && line != "--------------")
                    lines.Add(line);
                return lines;
            }

            public void Dispose()
            {
                // A child that has already exited cannot be sent quit.
                if (!process.HasExited)
                    process.StandardInput.WriteLine("quit");
                // Waits up to 10 seconds for a clean exit, then kills the child and its whole
                // process tree.
                if (!process.WaitForExit(10000))
                    process.Kill(true);
            }
        }

        /// <summary>
        /// A copy of the installed program without the bundled app data; the native libraries are
        /// linked, not copied.
        /// </summary>
        static string ProgramWithoutBundledAppData()
        {
            // Copies every file except those under a runtimes folder, keeping relative paths. The
            // installed runtimes folder is then linked in.
            var folder = NewDataFolder();
            foreach (var file in Directory.EnumerateFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories).Where(f => !f.Contains(Path.DirectorySeparatorChar + "runtimes" + Path.DirectorySeparatorChar)))
            {
                var copy = Path.Combine(folder, Path.GetRelativePath(AppContext.BaseDirectory, file));
                // The destination's subfolder is created first, since File.Copy does not create
                // folders.
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            Directory.CreateSymbolicLink(Path.Combine(folder, "runtimes"), Path.Combine(AppContext.BaseDirectory, "runtimes"));
            // Deleting the bundled data file leaves the copy with no data to fall back on when the
            // server cannot be reached.
            File.Delete(Path.Combine(folder, "assets", "Assets", "AppData.json"));
            return folder;
        }

        [Fact]
        public void LaunchWithNoDataOffersRetryAndLoadsOnceTheServerIsBack()
        {
            // A port from the test support helper; this test starts nothing on it until its
            // listener.
            var port = Support.LoopbackHttpServer.FreePort();
            var program = ProgramWithoutBundledAppData();
            try
            {
                LaunchWithNoData(port, program);
            }
            finally
            {
                // Directory.Delete without recursion removes the runtimes link itself before the
                // copied tree is deleted.
                Directory.Delete(Path.Combine(program, "runtimes"));
                Directory.Delete(program, true);
            }
        }

        static void LaunchWithNoData(int port, string program)
        {
            // The host runs the data-less copy against the chosen port, where nothing is listening
            // yet.
            using var host = new HostProgram(NewDataFolder(), $"http://127.0.0.1:{port}/", program);

            var screen = host.Screen();
            // With no bundled data and no server, the first screen is an error with a RETRY
            // button.
            Assert.Contains("An unknown error has occured", screen);
            Assert.Contains("RETRY", screen);

            // A server that takes the request and never answers: the load times out.
            var silent = new TcpListener(IPAddress.Loopback, port);
            // The listener accepts connections but never reads or replies, so the retried load has
            // to time out.
            silent.Start();
            try
            {
                screen = host.Screen("tap RETRY");
                Assert.Contains(screen, l => l.StartsWith("An error occured whilst loading the app: "));
            }
            finally
            {
                // The listener is stopped so the real API server can bind the same port.
                silent.Stop();
            }

            // The API server serves the default data on the same port; using disposes it when the
            // method ends.
            using var server = new ApiServer.ApiServer(port, ApiServer.ApiServer.DefaultDataFolder).Start();
            screen = host.Screen("tap RETRY");
            // Once the load succeeds, the home screen with its Places tab appears.
            Assert.Contains("Places", screen);
            Assert.Contains("Harbour Stories", host.Screen("tap Walks"));
        }

        [Fact]
        public void OfflineTheAppStartsOnTheBundledDataThenOnTheCachedData()
        {
            // An address with no server on it, so both runs are offline.
            var closed = $"http://127.0.0.1:{Support.LoopbackHttpServer.FreePort()}/";
            var data = NewDataFolder();
            // The first run has no cache, so it must start on the bundled data; disposing it ends
            // the process before the cache is edited.
            using (var firstRun = new HostProgram(data, closed))
            {
                firstRun.Screen();
                Assert.Contains("Harbour Stories", firstRun.Screen("tap Walks"));
            }

            // The first run has left a copy of its data in the cache. Renaming a walk there means
            // seeing "Cached Harbour" on the second run proves the cache was read instead of the
            // bundled data.
            var cache = Path.Combine(data, "cache", "AppData.json");
            File.WriteAllText(cache, File.ReadAllText(cache).Replace("Harbour Stories", "Cached Harbour"));
            using var secondRun = new HostProgram(data, closed);
            secondRun.Screen();
            Assert.Contains("Cached Harbour", secondRun.Screen("tap Walks"));
        }

        [Fact]
        public void ADeepLinkStartsTheAppAndTracksItsTags()
        {
            // The deep link is given to the host as its command-line argument.
            using var host = new HostProgram(NewDataFolder(), Environment.GetEnvironmentVariable("CULTUREWALKS_API_BASE_URL"), null,
                "https://walks.example/?utm_source=poster&utm_medium=&utm_campaign=spring");

            Assert.Contains("Places", host.Screen());
            // The log is split into one chunk per tracked event, and exactly one chunk must name
            // the deep_link event.
            var tracked = host.Log.Split("Tracking event type").Single(e => e.Contains("name 'deep_link'"));
            // Tags with values are tracked together with the Walks screen name, while the empty
            // utm_medium tag is left out.
            Assert.Contains(" - utm_source = poster", tracked);
            Assert.Contains(" - utm_campaign = spring", tracked);
            Assert.Contains(" - screenname = Walks", tracked);
            Assert.DoesNotContain("utm_medium", tracked);
        }

        [Fact]
        public void StartUpDeletesOldTelemetryCrashFilesStartsCrashReportingAndTurnsOffMapMetrics()
        {
            var data = NewDataFolder();
            // Only the .crash file in the map telemetry folder should go; the other file must be
            // kept.
            var telemetry = Directory.CreateDirectory(Path.Combine(data, "files", "com.mapbox.android.telemetry")).FullName;
            File.WriteAllText(Path.Combine(telemetry, "old.crash"), "crash");
            File.WriteAllText(Path.Combine(telemetry, "events.log"), "kept");
            using (var host = new HostProgram(data, Environment.GetEnvironmentVariable("CULTUREWALKS_API_BASE_URL")))
                Assert.Contains("Places", host.Screen());
            Assert.False(File.Exists(Path.Combine(telemetry, "old.crash")));
            Assert.True(File.Exists(Path.Combine(telemetry, "events.log")));

            // The checks below read the in-process app, not the host that just ran.
            AppLaunchTests.WaitForHome();
            var settings = ((LorroLin.CultureWalks.App.Services.IEnvironment)LorroLin.CultureWalks.App.Application.Instance.Services.GetService(typeof(LorroLin.CultureWalks.App.Services.IEnvironment))).Settings;
            // AppCenter's secret must equal the configured app id, and the Crashes service must
            // have started.
            Assert.Equal(settings.AppCenterAppId, Microsoft.AppCenter.AppCenter.AppSecret);
            Assert.Contains(typeof(Microsoft.AppCenter.Crashes.Crashes), Microsoft.AppCenter.AppCenter.StartedServices);
            // Map telemetry is turned off by the "DISABLED" value stored in the map SDK's shared
            // preferences.
            Assert.Equal("DISABLED", Application.Context.GetSharedPreferences("MapboxSharedPreferences", Android.Content.FileCreationMode.Private).GetString("mapboxTelemetryState", null));
        }
        /// <summary>
        /// The view and the views under it that are shown.
        /// </summary>
        static IEnumerable<Android.Views.View> Shown(Android.Views.View view) => view.Visibility != Android.Views.ViewStates.Visible || view.Alpha <= 0
            ? Enumerable.Empty<Android.Views.View>()
            : new[] { view }.Concat(view is Android.Views.ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => Shown(g.GetChildAt(i))) : Enumerable.Empty<Android.Views.View>());

        /// <summary>
        /// The sheet's back and forward chevrons: the buttons without a description in the bar
        /// that has the close button, left to right.
        /// </summary>
        static Android.Views.View[] Chevrons() => Device.RunOnMain(() =>
        {
            // The bar of the topmost sheet is the last shown navigation bar that contains a view
            // described as Close.
            var bar = Shown(Device.TopActivity.Window.DecorView).OfType<WelbeBex.Xplat.UI.Droid.XNavigationBar>().Last(b => Shown(b).Any(v => v.ContentDescription?.StartsWith("Close") == true));
            // Sorting by left edge puts the back chevron first and the forward chevron second.
            return Shown(bar).OfType<WelbeBex.Xplat.UI.Droid.XImageButton>().Where(v => v.ContentDescription == null).OrderBy(v => v.Left).ToArray();
        });

        static void OpenInfoSheet()
        {
            AppLaunchTests.WaitForHome();
            // The Info button takes no tap for half a second after one.
            System.Threading.Thread.Sleep(600);
            Assert.True(Device.Tap("Info"));
            // The sheet is open once its first page title shows.
            Assert.True(Shows("About Culture Walks"));
        }

        [Fact]
        public void TheBrowserTitlesAndTracksEachPageAndItsChevronsFollowTheHistoryAfterItReappears()
        {
            OpenInfoSheet();
            // Page views are logged as screenviews named "Browser - " followed by the page title.
            Assert.True(Logged("screenview", "screenname", "Browser - About Culture Walks"));

            // The sheet's view is made again, as when its fragment is detached and attached.
            Device.RunOnMain(() =>
            {
                // The single shown dialog is the info sheet.
                var sheet = ((AndroidX.Fragment.App.FragmentActivity)Device.TopActivity).SupportFragmentManager.ShownDialogs.Single();
                // Removing and re-adding the view rebuilds it, as a detach and attach would.
                sheet.RemoveView();
                sheet.AddTo(sheet.Activity, (Android.Views.ViewGroup)sheet.Activity.Window.DecorView);
            });
            // A rebuilt sheet has no history yet, so both chevrons are dimmed below half opacity.
            Assert.True(Device.WaitUntil(() => Chevrons().All(c => c.Alpha < 0.5f), Patience));
            // The sheet loads its page again; its link is tapped once it is there.
            Assert.True(Device.WaitUntil(() => Shown(Device.TopActivity.Window.DecorView).OfType<Android.Webkit.WebView>().Single().TapLink("Harbour Stories"), Patience));
            Assert.True(Shows("Harbour Stories"));
            Assert.True(Logged("screenview", "screenname", "Browser - Harbour Stories"));
            // After one link the back chevron is fully shown, and forward stays dimmed because
            // there is nothing ahead.
            Assert.True(Device.WaitUntil(() => Chevrons()[0].Alpha == 1 && Chevrons()[1].Alpha < 0.5f, Patience));

            // Going back must return to the first page, dim back and enable forward.
            TapOn(Chevrons()[0]);
            Assert.True(Device.WaitUntil(() => Chevrons()[0].Alpha < 0.5f && Chevrons()[1].Alpha == 1 && Device.Screen().Contains("About Culture Walks"), Patience));
            Assert.True(Device.Tap("Close"));
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("About Culture Walks"), Patience));
        }

        [Fact]
        public void BackClosesTheSheetFirstPopsAPushedScreenIsIgnoredUnderAnAlertAndClosesTheAppAtTheRoot()
        {
            OpenInfoSheet();
            // With a sheet open, back closes only the sheet, and the map tab stays selected.
            Device.Back();
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("About Culture Walks"), Patience));
            Assert.Contains("[Selected. Map.\n .]", Device.Screen());

            Assert.True(Device.Tap("Walks"));
            Assert.True(Device.Tap("Harbour Stories"));
            Assert.True(Shows("Start Walk & listen to audio guide"));
            // The alert is opened over a pushed walk intro to check that back is ignored while it
            // shows.
            Device.RunOnMain(() => new Alert { Title = "Back test", PrimaryButton = "OK" }.Open(Device.TopActivity));
            Assert.True(Shows("Back test"));
            Device.Back();
            Assert.Contains("Start Walk & listen to audio guide", Device.Screen());
            // Dismissing the alert makes back take effect again on the pushed screen.
            Assert.True(Device.Tap("OK"));
            // Up to five back presses, each followed by a wait of up to two seconds for the intro
            // to go.
            for (var attempt = 0; attempt < 5 && Device.Screen().Contains("Start Walk & listen to audio guide"); attempt++)
            {
                // A back press during the push's transition is not taken.
                Device.Back();
                Device.WaitUntil(() => !Device.Screen().Contains("Start Walk & listen to audio guide"), TimeSpan.FromSeconds(2));
            }
            // Popping the intro leaves the Walks tab selected; the test then returns to Map for
            // later tests.
            Assert.True(Shows("[Selected. Walks.\n .]"));
            Assert.True(Device.Tap("Map"));
            Assert.True(Shows("[Selected. Map.\n .]"));

            // A fresh host starts at the root screen, where the app cannot go back any further.
            using var host = new HostProgram(NewDataFolder(), Environment.GetEnvironmentVariable("CULTUREWALKS_API_BASE_URL"));
            Assert.Contains("Places", host.Screen());
            // Back at the root closes the app, so its output ends without another screen and
            // Screen returns an empty list.
            Assert.Empty(host.Screen("back"));
        }

        [Fact]
        public async System.Threading.Tasks.Task LowMemoryPurgesTheImageMemoryCache()
        {
            AppLaunchTests.WaitForHome();
            // The test uses the app's own loader instance from the service container.
            var loader = (WelbeBex.ImageLoader.ImageLoader)LorroLin.CultureWalks.App.Application.Instance.Services.GetService(typeof(WelbeBex.ImageLoader.ImageLoader));
            var url = Environment.GetEnvironmentVariable("CULTUREWALKS_API_BASE_URL") + "images/1?width=8&height=8&mode=Crop";
            // The app keeps the loader's memory cache off; it is turned on here to see it purged.
            loader.Options.MemoryCacheEnabled = true;
            try
            {
                // The first load fills the caches, so a second load of the same URL must come from
                // memory.
                await loader.Load(url).ExecuteAsync();
                Assert.Equal(WelbeBex.ImageLoader.LoadSource.MemoryCache, (await loader.Load(url).ExecuteAsync()).Source);
                // After the low-memory signal the memory cache is purged but the disk cache is
                // kept, so the third load comes from disk.
                Device.LowMemory();
                Assert.Equal(WelbeBex.ImageLoader.LoadSource.DiskCache, (await loader.Load(url).ExecuteAsync()).Source);
            }
            finally
            {
                loader.Options.MemoryCacheEnabled = false;
            }
        }
    }
}
