/*
 * Binds the Java class FastScroller for .NET on Android: a managed wrapper around a Java object
 * handle that forwards calls through JNI. The static member table, built from the Java class name,
 * resolves the class and its methods, and the overrides below hand that table to the
 * Java.Lang.Object base so it can find the peer type. Instances reach .NET through the protected
 * handle constructor, for example when FastScrollerBuilder.Build wraps its result. SetEnabled
 * passes one boolean to the Java setEnabled method.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Me.QuaviZo.Android.FastScroll {

	// Metadata.xml XPath class reference: path="/api/package[@name='me.quavizo.android.fastscroll']/class[@name='FastScroller']"
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/FastScroller", DoNotGenerateAcw=true)]
	public class FastScroller : global::Java.Lang.Object {
		/// <summary>
		/// Shared by every instance; holds the JNI lookups for the Java type named in the string,
		/// which has to match the Register attribute above or the class cannot be found at run
		/// time.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("me/quavizo/android/fastscroll/FastScroller", typeof (FastScroller));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Runs when a Java object is wrapped for .NET; transfer says whether this wrapper takes
		/// over the JNI reference it is given.
		/// </summary>
		protected FastScroller (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='me.quavizo.android.fastscroll']/interface[@name='FastScroller.ViewHelper']"
		[Register ("me/quavizo/android/fastscroll/FastScroller$ViewHelper", "", "Me.QuaviZo.Android.FastScroll.FastScroller/IViewHelperInvoker")]
		public partial interface IViewHelper : IJavaObject {
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='me.quavizo.android.fastscroll']/class[@name='FastScroller']/method[@name='setEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setEnabled", "(Z)V", "")]
		public virtual unsafe void SetEnabled (bool enabled)
		{
			// Method name plus JNI signature: "(Z)V" means one boolean in and nothing back, and it
			// has to match the Java method exactly for the lookup to succeed.
			const string __id = "setEnabled.(Z)V";
			// The single argument lives on the stack, which is why the method is unsafe.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (enabled);
			// A virtual call, so a Java subclass's override of setEnabled is the one that runs.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}
	}
}
