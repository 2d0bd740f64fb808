// Stand-in for android.provider.Settings: the settings screens' intent actions, and Secure: the device's Android id is made once and kept
// in the data root.
using System;
using System.IO;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationSettings = "android.settings.APPLICATION_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                var path = Path.Combine(App.Application.Context.FilesDir.AbsolutePath, "..", AndroidId);
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Convert.ToHexString(Guid.NewGuid().ToByteArray(), 0, 8).ToLowerInvariant());
                }
                return File.ReadAllText(path);
            }
        }
    }
}
