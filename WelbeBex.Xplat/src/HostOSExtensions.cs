/*
 * Maps each HostOS value to a display name; any other value reports the runtime's platform, for
 * example "Unknown (Unix)".
 */
namespace WelbeBex.Xplat
{
    public static class HostOSExtensions
    {
        public static string Description(this HostOS hostOS)
        {
            switch (hostOS)
            {
                case HostOS.Android:
                    return "Android";
                case HostOS.iOS:
                    return "iOS";
                case HostOS.macOS:
                    return "macOS";
                case HostOS.Windows:
                    return "Windows";
                case HostOS.Linux:
                    return "Linux";
                default:
                    return $"Unknown ({System.Environment.OSVersion.Platform})";
            }
        }
    }
}
