// Stand-in for android.app.Application and the device's own context (Android's ContextImpl):
// the app's private folders are real folders under a data root, $ANDROID_DATA or
// <temp>/android-data, and the installed app is the running program.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application() : base(ContextImpl.Device)
        {
        }

        /// <summary>
        /// The constructor the runtime calls for the app's [Application] class.
        /// </summary>
        protected Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this()
        {
        }

        public virtual void OnCreate()
        {
        }

        public static Context Context => ContextImpl.Device;
    }

    internal sealed class ContextImpl : Context
    {
        internal static readonly ContextImpl Device = new ContextImpl(
            Environment.GetEnvironmentVariable("ANDROID_DATA") is string root && root.Length > 0
                ? root
                : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-data"));

        readonly string root;
        readonly ConcurrentDictionary<string, SharedPreferencesFile> preferences = new ConcurrentDictionary<string, SharedPreferencesFile>();
        readonly PackageInfo package;

        ContextImpl(string root)
        {
            this.root = root;
            var app = (Assembly.GetEntryAssembly() ?? typeof(ContextImpl).Assembly).GetName();
            var version = app.Version ?? new Version(1, 0);
            package = new PackageInfo
            {
                PackageName = app.Name,
                VersionName = $"{version.Major}.{version.Minor}.{Math.Max(0, version.Build)}",
                VersionCode = Math.Max(0, version.Revision),
            };
            PackageManager = new PackageManager(package);
            ApplicationInfo = new ApplicationInfo { Label = app.Name };
        }

        Java.IO.File Folder(string name) => new Java.IO.File(Directory.CreateDirectory(System.IO.Path.Combine(root, name)).FullName);

        public override Java.IO.File CacheDir => Folder("cache");
        public override Java.IO.File FilesDir => Folder("files");
        public override ContentResolver ContentResolver { get; } = new ContentResolver();
        public override Content.Res.Resources Resources => Content.Res.Resources.System;
        public override Content.Res.AssetManager Assets => Content.Res.AssetManager.Bundled;
        public override string PackageName => package.PackageName;
        public override PackageManager PackageManager { get; }
        public override ApplicationInfo ApplicationInfo { get; }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
            => preferences.GetOrAdd(name, n => new SharedPreferencesFile(System.IO.Path.Combine(root, "shared_prefs", n + ".xml")));

        /// <summary>
        /// In this method and in OpenFileOutput, a name holding a path separator reaches a file
        /// below the files folder; Android rejects such a name with IllegalArgumentException.
        /// </summary>
        public override Stream OpenFileInput(string name)
        {
            var path = System.IO.Path.Combine(FilesDir.AbsolutePath, name);
            return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(path);
        }

        public override Stream OpenFileOutput(string name, FileCreationMode mode)
            => new FileStream(System.IO.Path.Combine(FilesDir.AbsolutePath, name), mode == FileCreationMode.Append ? FileMode.Append : FileMode.Create);
    }
}
