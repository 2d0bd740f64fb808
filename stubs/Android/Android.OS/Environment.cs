// Stand-in for android.os.Environment: external storage is always mounted on this device.
namespace Android.OS
{
    public static class Environment
    {
        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;
    }
}
