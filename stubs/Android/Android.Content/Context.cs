// Stand-in for android.content.Context and ContextWrapper.
using System.IO;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string AccessibilityService = "accessibility";

        /// <summary>
        /// Returns null for every name except AccessibilityService, while Android also hands out
        /// managers for many other service names.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
            => name == AccessibilityService ? new Android.Views.Accessibility.AccessibilityManager() : null;

        public abstract Java.IO.File CacheDir { get; }

        public virtual void StartActivity(Intent intent) => Android.App.Device.StartActivity(intent);
        public abstract Java.IO.File FilesDir { get; }

        /// <summary>
        /// The device has no external storage: these are the app's own folders.
        /// </summary>
        public Java.IO.File ExternalCacheDir => CacheDir;

        /// <summary>
        /// The type argument is ignored and FilesDir comes back as is, while Android gives a
        /// subfolder for a non-null type.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type) => FilesDir;
        public abstract ContentResolver ContentResolver { get; }
        public abstract Res.Resources Resources { get; }
        public abstract Res.AssetManager Assets { get; }
        public abstract string PackageName { get; }
        public abstract PM.PackageManager PackageManager { get; }
        public abstract PM.ApplicationInfo ApplicationInfo { get; }

        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);

        /// <summary>
        /// Throws Java.IO.FileNotFoundException when the app has no such file.
        /// </summary>
        public abstract Stream OpenFileInput(string name);

        public abstract Stream OpenFileOutput(string name, FileCreationMode mode);
    }

    /// <summary>
    /// StartActivity and GetSystemService are not forwarded to BaseContext here but run the Context
    /// defaults, while Android's ContextWrapper passes them to the base context.
    /// </summary>
    public class ContextWrapper : Context
    {
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        public Context BaseContext { get; }

        public override Java.IO.File CacheDir => BaseContext.CacheDir;
        public override Java.IO.File FilesDir => BaseContext.FilesDir;
        public override ContentResolver ContentResolver => BaseContext.ContentResolver;
        public override Res.Resources Resources => BaseContext.Resources;
        public override Res.AssetManager Assets => BaseContext.Assets;
        public override string PackageName => BaseContext.PackageName;
        public override PM.PackageManager PackageManager => BaseContext.PackageManager;
        public override PM.ApplicationInfo ApplicationInfo => BaseContext.ApplicationInfo;

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => BaseContext.GetSharedPreferences(name, mode);
        public override Stream OpenFileInput(string name) => BaseContext.OpenFileInput(name);
        public override Stream OpenFileOutput(string name, FileCreationMode mode) => BaseContext.OpenFileOutput(name, mode);
    }

    public class ContentResolver : Java.Lang.Object
    {
    }
}
