using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using WelbeBex.Xplat;
using WelbeBex.Xplat.UI;


namespace LorroLin.CultureWalks.App.Services
{
    /// <summary>
    /// Android environment. Provides access to the cache & data directories & lets us interact with the window that contains the whole app's views.
    /// </summary>
    public class AndroidEnvironment : IEnvironment
    {
        /// <summary>
        /// Stores the path to one of the folders that we're allowed to store data in.
        /// </summary>
        private static Lazy<string> dataDirectoryPath = new Lazy<string>(() =>
        {
            // Uses the app-specific folder on shared storage when it is mounted, otherwise the
            // internal files folder, so a path is always produced. The choice is made once per
            // process, on first use.
            return Android.OS.Environment.ExternalStorageState == Android.OS.Environment.MediaMounted ?
                Android.App.Application.Context.GetExternalFilesDir(null).AbsolutePath :
                Android.App.Application.Context.FilesDir.AbsolutePath;
        });


        /// <summary>
        /// Stores the path to one of the folders that we're allowed to store cache data in.
        /// </summary>
        private static Lazy<string> cacheDirectoryPath = new Lazy<string>(() =>
        {
            // Same rule as the data folder: external cache when shared storage is mounted, else
            // internal cache, evaluated once and then fixed.
            return Android.OS.Environment.ExternalStorageState == Android.OS.Environment.MediaMounted ?
                Android.App.Application.Context.ExternalCacheDir.AbsolutePath :
                Android.App.Application.Context.CacheDir.AbsolutePath;
        });


        /// <summary>
        /// Used to invoke actions on the UI thread.
        /// </summary>
        private readonly Handler uiThreadHandler = new Handler(Android.OS.Looper.MainLooper);


        /// <summary>
        /// Initialises a new instance of the <see cref="AndroidEnvironment"/> class.
        /// </summary>
        /// <param name="settings">This app's settings.</param>
        /// <param name="hostInfo">Info about the hosting environment.</param>
        /// <param name="appInfo">Info about the app.</param>
        public AndroidEnvironment(ISettings settings, IHostInfo hostInfo, IAppInfo appInfo)
        {
            this.Settings = settings;
            this.HostInfo = hostInfo;
            this.AppInfo = appInfo;
        }


        /// <summary>
        /// Provides information about the hosting environment.
        /// </summary>
        private IHostInfo HostInfo { get; }


        /// <summary>
        /// Provides information about the app.
        /// </summary>
        private IAppInfo AppInfo { get; }


        /// <summary>
        /// Sets the theme for this environment’s system to indicate light or dark content.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="lightContent">Whether the content is drawn in a lighter colour or not.</param>
        /// <param name="animated">Whether to animate the change to the status bar, if possible.</param>
        public void SetSystemBarTheme(Activity activity, bool lightContent, bool animated)
        {
            var window = activity.Window;

            if (window != null)
            {
                window.SetStatusBarColor((Android.Graphics.Color)Colour.Transparent);
                window.SetNavigationBarColor((Android.Graphics.Color)Colour.Transparent);

                // Starts from the window's current flags so that flags other than the light status
                // bar bit are kept.
                var visibility = (SystemUiFlags)window.DecorView.SystemUiVisibility;
                if (visibility.HasFlag(SystemUiFlags.LightStatusBar))
                {
                    // Clears the light status bar bit first so the result depends only on
                    // lightContent, not on the previous theme.
                    visibility &= ~SystemUiFlags.LightStatusBar;
                }
                if (lightContent == false)
                {
                    // Light status bar means dark icons, so it is set when the content is not
                    // light.
                    visibility |= SystemUiFlags.LightStatusBar;
                }

                // Layout fullscreen is always added so the app draws behind the now transparent
                // status bar; the safe area insets are what keep content clear of it.
                window.DecorView.SystemUiVisibility = (StatusBarVisibility)(int)(visibility | SystemUiFlags.LayoutFullscreen);
            }
        }


        /// <inheritdoc />
        public ISettings Settings { get; }


        /// <inheritdoc />
        public bool UsesMetricUnits
        {
            get
            {
                // Only these country codes are treated as non-metric; an empty or unknown country
                // counts as metric.
                var countriesUsingImperialSystem = new [] { "US", "LR", "MM" };
                return !countriesUsingImperialSystem.Contains(Java.Util.Locale.Default.Country);
            }
        }


        /// <inheritdoc />
        public string DecimalSeparator => System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;


        /// <inheritdoc />
        public string GroupingSeparator => System.Globalization.CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;


        /// <inheritdoc />
        public System.Uri DataDirectory { get; } = new System.Uri(dataDirectoryPath.Value);


        /// <inheritdoc />
        public System.Uri CacheDirectory { get; } = new System.Uri(cacheDirectoryPath.Value);


        /// <inheritdoc />
        public System.Uri TempDirectory { get; } = new System.Uri(System.IO.Path.GetTempPath());


        /// <inheritdoc />
        public float ScreenWidth => HostInfo.ScreenWidthPoints;


        /// <inheritdoc />
        public float ScreenHeight => HostInfo.ScreenHeightPoints;


        /// <inheritdoc />
        public float ScreenDensity => HostInfo.ScreenDensity;


        /// <inheritdoc />
        public EdgeInsets<float> WindowSafeAreaInsets { get; set; }


        /// <inheritdoc />
        public System.IO.Stream OpenBundledAsset(string filePath)
        {
            return Application.Instance.Assets.Open(filePath);
        }


        /// <inheritdoc />
        public void InvokeOnUIThread(Action action)
        {
            // Post queues the action on the main looper even when called from the main thread, so
            // it always runs later, never inline.
            this.uiThreadHandler.Post(action);
        }


        /// <inheritdoc />
        public void SetSystemBarTheme(bool lightContent, bool animated)
        {
            // Relies on the current activity being an Android Activity; any other object throws on
            // the cast.
            this.SetSystemBarTheme((Activity)Application.Instance.Activity, lightContent, animated);
        }
    }
}
