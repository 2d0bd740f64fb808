// Stand-in for java.lang.Object as Xamarin.Android binds it: the base of every Java peer. Its
// Handle is its entry in the JNI stand-in's handle table (Android.Runtime.JNIEnv).
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        IntPtr handle;

        public Object()
        {
        }

        public IntPtr Handle => handle != IntPtr.Zero ? handle : (handle = Android.Runtime.JNIEnv.NewRef(this));

        public Class Class => Class.ForType(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
