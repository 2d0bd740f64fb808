/*
 * Gives the shared app code an IEnvironment whose data, cache and temp directories all point at
 * one test folder. Units, separators and screen metrics are fixed values. A bundled asset is
 * served only for the app data file, and only when the test supplied text for it. Settings are a
 * mutable TestSettings that tests can change.
 */
using System;
using System.IO;
using System.Text;
using LorroLin.CultureWalks.App;
using LorroLin.CultureWalks.App.Services;

namespace CultureWalks.Tests.Data
{
    /// <summary>
    /// An environment for the shared app code: a cache folder, settings, and the bundled app data
    /// the test gives (none when null).
    /// </summary>
    sealed class TestEnvironment : IEnvironment
    {
        readonly string bundledAppData;

        public TestEnvironment(string cacheFolder, string bundledAppData)
        {
            // The trailing slash marks the Uri as a directory, so relative paths resolved against
            // it land inside the folder instead of replacing its last segment.
            CacheDirectory = new Uri(cacheFolder + "/");
            this.bundledAppData = bundledAppData;
        }

        public TestSettings Settings { get; } = new TestSettings();
        /// <summary>
        /// The explicit implementation lets tests reach the concrete TestSettings with its setters,
        /// while the app code sees only ISettings.
        /// </summary>
        ISettings IEnvironment.Settings => Settings;
        public Uri DataDirectory => CacheDirectory;
        public Uri CacheDirectory { get; }
        public Uri TempDirectory => CacheDirectory;
        public bool UsesMetricUnits => true;
        public string DecimalSeparator => ".";
        public string GroupingSeparator => ",";
        public float ScreenWidth => 360;
        public float ScreenHeight => 640;
        public float ScreenDensity => 3;
        public EdgeInsets<float> WindowSafeAreaInsets { get; set; }

        public void SetSystemBarTheme(bool lightContent, bool animated)
        {
        }

        /// <summary>
        /// Any other path, or a null bundle, throws FileNotFoundException; that is how the tests
        /// produce the no-bundle case.
        /// </summary>
        public Stream OpenBundledAsset(string filePath)
            => bundledAppData != null && filePath == "Assets/AppData.json" ? new MemoryStream(Encoding.UTF8.GetBytes(bundledAppData)) : throw new FileNotFoundException(filePath);

        /// <summary>
        /// Runs the action inline on the calling thread instead of switching threads.
        /// </summary>
        public void InvokeOnUIThread(Action action) => action();
    }

    sealed class TestSettings : ISettings
    {
        public string AppName => "Culture Walks";
        public Guid InstallationId { get; } = Guid.NewGuid();
        public string AppCenterAppId => "";
        public bool AppCenterCrashLoggingEnabled => false;
        public bool IsFirstLaunch { get; set; }
        public Uri APIBaseUrl => new Uri("http://127.0.0.1/");
        public string MapboxToken => "";
        public bool MapboxMetricsEnabled { get; set; }
        public bool FirebaseAnalyticsEnabled => false;
        public bool DebugModeEnabled { get; set; }
    }
}
