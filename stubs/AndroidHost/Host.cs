// Stand-in for the Android device that hosts the app: it does the host's part and no more. It
// creates the app's [Application] class through the constructor the runtime uses, runs its
// OnCreate on the main looper, then starts the MainLauncher [Activity] (with an intent URI for a
// deep link, when given; --grant-location and --location LAT,LON set the device's permission
// answer and place). Typed commands drive it: `tap TEXT`, `scroll TEXT`, `back`, `screen`, `quit`; the
// screen (visible texts and [content descriptions]) is printed once the main looper is idle.
// The device reaches this machine only. With no API server named by CULTUREWALKS_API_BASE_URL, it starts the API stand-in on a free
// port of 127.0.0.1 and points the app at it.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace CultureWalks.AndroidHost
{
    public static class Host
    {
        /// <summary>
        /// Creates the app's Application and starts its launcher activity, as the device does.
        /// </summary>
        public static Activity Launch(Assembly app, string intentUri = null)
        {
            // The device is online to this machine only: requests to other hosts go to a closed
            // local port and fail, as with no connection.
            System.Net.Http.HttpClient.DefaultProxy = new WebProxy(new Uri("http://127.0.0.1:9"), true, new[] { @"^127\.0\.0\.1$", "^localhost$" });
            var applicationType = app.GetTypes().Single(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcherType = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var application = (Application)Activator.CreateInstance(applicationType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
            Device.Application = application;
            Device.RunOnMain(application.OnCreate);
            var intent = new Intent(Application.Context, launcherType) { Data = intentUri == null ? null : Android.Net.Uri.Parse(intentUri) };
            if (intentUri != null) intent.SetAction(Intent.ActionView);
            return Device.StartActivity(intent);
        }

        /// <summary>
        /// Starts the API stand-in on a free port of 127.0.0.1 and points the app at it.
        /// </summary>
        public static ApiServer.ApiServer StartApiServer(string dataFolder = null)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new ApiServer.ApiServer(port, dataFolder ?? ApiServer.ApiServer.DefaultDataFolder).Start();
            Environment.SetEnvironmentVariable("CULTUREWALKS_API_BASE_URL", server.BaseUrl);
            return server;
        }

        static void PrintScreen()
        {
            Device.WaitUntilSettled(TimeSpan.FromSeconds(20));
            Console.WriteLine("--- screen ---");
            foreach (var line in Device.Screen()) Console.WriteLine(line);
            Console.WriteLine("--------------");
        }

        public static void Main(string[] args)
        {
            var server = Environment.GetEnvironmentVariable("CULTUREWALKS_API_BASE_URL") == null ? StartApiServer() : null;

            // The person holding the device: --grant-location grants the location permission when
            // the app asks, --location LAT,LON puts the device there.
            Device.GrantsLocationPermissionWhenAsked = args.Contains("--grant-location");
            var location = args.SkipWhile(a => a != "--location").Skip(1).FirstOrDefault()?.Split(',');
            if (location is { Length: 2 })
                Device.Location = new Android.Locations.Location("gps") { Latitude = double.Parse(location[0], System.Globalization.CultureInfo.InvariantCulture), Longitude = double.Parse(location[1], System.Globalization.CultureInfo.InvariantCulture) };
            var intentUri = args.Where((a, i) => !a.StartsWith("--") && (i == 0 || args[i - 1] != "--location")).FirstOrDefault();

            Launch(typeof(LorroLin.CultureWalks.App.ApplicationActivity).Assembly, intentUri);
            PrintScreen();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit") break;
                if (line.StartsWith("tap ")) { if (!Device.Tap(line.Substring(4).Trim())) Console.WriteLine($"nothing to tap: {line.Substring(4).Trim()}"); }
                else if (line.StartsWith("scroll ")) { if (!Device.ScrollTo(line.Substring(7).Trim())) Console.WriteLine($"nothing to scroll to: {line.Substring(7).Trim()}"); }
                else if (line == "back") Device.Back();
                else if (line != "screen") { Console.WriteLine("commands: tap TEXT, scroll TEXT, back, screen, quit"); continue; }
                PrintScreen();
            }

            server?.Dispose();
        }
    }
}
