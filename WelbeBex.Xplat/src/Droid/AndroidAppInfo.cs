/*
 * Reads the running Android app's label, version and user agent from the application context and
 * package manager, querying them again on every access instead of caching them.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content.PM;
using Android.Views;
using AndroidX.Core.Content.PM;
using Debug = System.Diagnostics.Debug;

namespace WelbeBex.Xplat.Droid
{
    public class AndroidAppInfo : IAppInfo
    {
        /// <summary>
        /// Removes every run of characters outside the 0–127 ASCII range from the label, so a label
        /// "Café Go" becomes "Caf Go".
        /// </summary>
        public virtual string Name => Regex.Replace(DisplayName, @"[^\u0000-\u007F]+", string.Empty);

        public virtual string DisplayName => Android.App.Application.Context.ApplicationInfo.LoadLabel(Android.App.Application.Context.PackageManager);

        public virtual Version Version
        {
            get
            {
                var versionName = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, default(PackageInfoFlags)).VersionName;
                var versionCode = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, default(PackageInfoFlags)).VersionCode;

                // Joins the version name and code with a dot, so name "1.2" and code 7 give 1.2.7.
                // A null name (".7") or a name that already has four parts (five in total) fails
                // to parse and falls back to 0.0.0.0.
                if (!Version.TryParse($"{versionName}.{versionCode}", out Version version))
                {
                    version = new Version(0, 0, 0, 0);
                }

                return version;
            }
        }

        public virtual string UserAgent => this.DefaultUserAgent();
    }
}
