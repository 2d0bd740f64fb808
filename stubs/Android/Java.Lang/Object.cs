// Stand-in for java.lang.Object as Xamarin.Android binds it: the base of every Java peer. Its
// Handle is its entry in the JNI stand-in's handle table (Android.Runtime.JNIEnv).
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    public partial class Object : IDisposable, IJavaObject, IJavaPeerable
    {
        IntPtr handle;

        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        /// <summary>
        /// A binding's peer holds the handle of the Java object it stands for; any other object
        /// is its own Java object, entered in the handle table when first asked.
        /// </summary>
        public IntPtr Handle => handle != IntPtr.Zero || JniPeerMembers != null ? handle : (handle = JNIEnv.NewRef(this));

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => null;

        protected virtual IntPtr ThresholdClass => Class.Handle;

        protected virtual System.Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) => handle = value;

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
            => handle == IntPtr.Zero ? null : (T)JavaSide.FromJava(JNIEnv.Target(handle), typeof(T));

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class => GetObject<T>(handle, transfer);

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
