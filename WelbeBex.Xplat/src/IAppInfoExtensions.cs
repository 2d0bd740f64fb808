/*
 * Formats an IAppInfo's version for display and builds a user-agent string from app and host
 * details.
 */
namespace WelbeBex.Xplat
{
    public static class IAppInfoExtensions
    {
        public static string DisplayVersion(this IAppInfo appInfo)
        {
            System.Version version = appInfo.Version;
            // System.Version reports -1 for unset parts, and the Max clamps them to 0: version 2.1
            // displays as "2.1.0".
            return $"{System.Math.Max(version.Major, 0)}.{System.Math.Max(version.Minor, 0)}.{System.Math.Max(version.Build, 0)}";
        }

        public static string DisplayRevision(this IAppInfo appInfo)
        {
            return $"{System.Math.Max(appInfo.Version.Revision, 0)}";
        }
     
        public static string DefaultUserAgent(this IAppInfo appInfo)
        {
            // The Bootstrapper getter throws before Init, so the fallback only covers a null
            // HostInfo given to Init.
            IHostInfo hostInfo = Bootstrapper.HostInfo ?? new WelbeBex.Xplat.Generic.GenericHostInfo();

            return $"{appInfo.Name}/{appInfo.Version} ({hostInfo.DeviceDescription}; {hostInfo.OperatingSystem.Description()} {hostInfo.OperatingSystemVersion}; Screen size {hostInfo.ScreenWidthPixels}x{hostInfo.ScreenHeightPixels}, density {hostInfo.ScreenDensity:0.00})";
        }
    }
}
