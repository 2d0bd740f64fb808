/*
 * Platform abstraction supplying settings, storage directories, locale formatting, screen metrics
 * and UI-thread dispatch, plus a typed key/value preferences store. DataProvider relies on it for
 * the cache directory, bundled assets, unit preference and debug setting.
 */
using System;
using System.IO;
using LorroLin.CultureWalks.App;

namespace LorroLin.CultureWalks.App.Services
{
    public interface IEnvironment
    {
        ISettings Settings { get; }

        Uri DataDirectory { get; }

        Uri CacheDirectory { get; }

        Uri TempDirectory { get; }

        bool UsesMetricUnits { get; }

        string DecimalSeparator { get; }

        string GroupingSeparator { get; }

        float ScreenWidth { get; }

        float ScreenHeight { get; }

        float ScreenDensity { get; }

        EdgeInsets<float> WindowSafeAreaInsets { get; set; }

        void SetSystemBarTheme(bool lightContent, bool animated);

        /// <summary>
        /// Returns a readable stream for an asset packaged with the app; the caller disposes it, as
        /// DataProvider does when copying the bundled app data.
        /// </summary>
        Stream OpenBundledAsset(string filePath);

        void InvokeOnUIThread(Action action);
    }

    /// <summary>
    /// Typed key/value store, with a getter that takes a default value and a matching setter for
    /// each value type.
    /// </summary>
    public interface IPreferences
    {
        string GetString(string key, string defaultValue);
        void SetString(string key, string value);

        bool GetBool(string key, bool defaultValue);
        void SetBool(string key, bool value);

        int GetInt(string key, int defaultValue);
        void SetInt(string key, int value);

        double GetDouble(string key, double defaultValue);
        void SetDouble(string key, double value);

        string[] GetStringArray(string key, string[] defaultValue);
        void SetStringArray(string key, string[] value);

        int[] GetIntArray(string key, int[] defaultValue);
        void SetIntArray(string key, int[] value);

        void Remove(string key);
    }
}
