// Stand-in for androidx.core.content.pm.PackageInfoCompat.
namespace AndroidX.Core.Content.PM
{
    public static class PackageInfoCompat
    {
        /// <summary>
        /// Gives only VersionCode. The library combines it with the major version code on API 28
        /// and later.
        /// </summary>
        public static long GetLongVersionCode(Android.Content.PM.PackageInfo info) => info.VersionCode;
    }
}
