// Stand-in for android.os.Build: this device reports Android 13 (API 33).
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    /// <summary>
    /// These are fixed values, where Android reports the device's own build details.
    /// </summary>
    public static class Build
    {
        public static string Manufacturer => "Generic";
        public static string Brand => "generic";
        public static string Model => "Generic Stand-in";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
    }
}
