// Stand-in for android.content.pm: the installed app's label and version.
using System;

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        internal string Label { get; set; }

        public string LoadLabel(PackageManager pm) => Label;
    }

    public class PackageManager : Java.Lang.Object
    {
        readonly PackageInfo installed;

        internal PackageManager(PackageInfo installed)
        {
            this.installed = installed;
        }

        /// <summary>
        /// Only the app's own package is found here, and flags are ignored.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
            => packageName == installed.PackageName ? installed : throw new NameNotFoundException(packageName);

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
