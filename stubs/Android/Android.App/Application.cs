// Stand-in for android.app.Application and the device's own context (Android's ContextImpl):
// the app's private folders are real folders under a data root, $ANDROID_DATA or
// <temp>/android-data.
using System;
using System.IO;
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application() : base(ContextImpl.Device)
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

        ContextImpl(string root)
        {
            this.root = root;
        }

        Java.IO.File Folder(string name) => new Java.IO.File(Directory.CreateDirectory(System.IO.Path.Combine(root, name)).FullName);

        public override Java.IO.File CacheDir => Folder("cache");
    }
}
