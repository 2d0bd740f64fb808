// Stand-in for Xamarin.Essentials' Android API (its NuGet build throws on this machine):
// Platform.Init keeps the activity, and Preferences are the app's default shared preferences.
using System;
using System.Globalization;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Keeps only this activity; Xamarin.Essentials also tracks later activities through
        /// lifecycle callbacks.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) => CurrentActivity = activity;
    }

    public static class Preferences
    {
        const string SharedName = "LorroLin.CultureWalks.xamarinessentials";

        static Android.Content.ISharedPreferences Store => Application.Context.GetSharedPreferences(SharedName, Android.Content.FileCreationMode.Private);

        static T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            var value = Store.GetString(key, null);
            return value == null ? defaultValue : parse(value);
        }

        /// <summary>
        /// All types are stored as strings here; Xamarin.Essentials stores bools and ints natively.
        /// </summary>
        static void Write(string key, string value)
        {
            var editor = Store.Edit();
            (value == null ? editor.Remove(key) : editor.PutString(key, value)).Apply();
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue, v => v);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue, bool.Parse);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue, v => int.Parse(v, CultureInfo.InvariantCulture));
        public static double Get(string key, double defaultValue) => Read(key, defaultValue, v => double.Parse(v, CultureInfo.InvariantCulture));

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value.ToString());
        public static void Set(string key, int value) => Write(key, value.ToString(CultureInfo.InvariantCulture));
        public static void Set(string key, double value) => Write(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void Remove(string key) => Store.Edit().Remove(key).Apply();
    }
}
