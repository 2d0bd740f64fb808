/*
 * Exposes a Java telemetry class to .NET over JNI, so the managed object is a peer that holds a
 * handle to one Java instance. The static member table looks up the Java class by name and serves
 * both the peer overrides and the constructor. The public constructor turns its two strings into
 * Java strings, creates the Java object, binds the new handle to this peer, and then releases its
 * temporary references.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Android.Telemetry {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.android.telemetry']/class[@name='MapboxTelemetry']"
	[global::Android.Runtime.Register ("com/mapbox/android/telemetry/MapboxTelemetry", DoNotGenerateAcw=true)]
	public class MapboxTelemetry : global::Java.Lang.Object {

		/// <summary>
		/// Keyed by the JNI class name and tied to this managed type, so calls made through it
		/// reach the Java class. It is shared by every instance.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/android/telemetry/MapboxTelemetry", typeof (MapboxTelemetry));

		/// <summary>
		/// The raw JNI handle of the Java class. It is the same value that ThresholdClass returns.
		/// </summary>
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
		/// The runtime uses this to wrap a Java object that already exists. The transfer value says
		/// whether this peer takes ownership of the reference it is given.
		/// </summary>
		protected MapboxTelemetry (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.android.telemetry']/class[@name='MapboxTelemetry']/constructor[@name='MapboxTelemetry']"
		[Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe MapboxTelemetry (global::Android.Content.Context? context, string? accessToken, string? userAgent) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Context, String, String with a void return. This must match the Java constructor
			// exactly or the lookup fails.
			const string __id = "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V";

			// The handle is already set when the runtime is attaching this peer to an existing
			// Java object. Returning here keeps a second Java instance from being created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			IntPtr native_accessToken = JNIEnv.NewString (accessToken);
			IntPtr native_userAgent = JNIEnv.NewString (userAgent);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// A null context is passed to Java as a null reference.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_accessToken);
				__args [2] = new JniArgumentValue (native_userAgent);
				// GetType() is used rather than the declared class, so a managed subclass is
				// created as its own Java type.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The peer takes over the local reference, so no separate release is needed for
				// it.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// This runs whether or not creation throws, so the two Java strings never leak.
				// KeepAlive keeps the context and its Java object alive until the call has
				// finished.
				JNIEnv.DeleteLocalRef (native_accessToken);
				JNIEnv.DeleteLocalRef (native_userAgent);
				global::System.GC.KeepAlive (context);
			}
		}
	}
}
