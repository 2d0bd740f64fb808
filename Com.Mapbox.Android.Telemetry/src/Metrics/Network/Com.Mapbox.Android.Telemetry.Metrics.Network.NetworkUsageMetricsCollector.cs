/*
 * Wraps a Java network-usage collector that is built from an Android context. The static member
 * table resolves the Java class once. The constructor either returns early, when the peer is
 * already bound to a Java object, or it creates the Java object and takes its handle. The other
 * members only report that table and class to the interop runtime.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Android.Telemetry.Metrics.Network {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.android.telemetry.metrics.network']/class[@name='NetworkUsageMetricsCollector']"
	[global::Android.Runtime.Register ("com/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector", DoNotGenerateAcw=true)]
	public class NetworkUsageMetricsCollector : global::Java.Lang.Object {

		/// <summary>
		/// Resolved by JNI class name for this managed type and shared by all instances.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector", typeof (NetworkUsageMetricsCollector));

		/// <summary>
		/// The Java class handle as a raw pointer, which internal callers use.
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
		/// Wraps an existing Java reference; transfer decides whether this peer owns it.
		/// </summary>
		protected NetworkUsageMetricsCollector (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.android.telemetry.metrics.network']/class[@name='NetworkUsageMetricsCollector']/constructor[@name='NetworkUsageMetricsCollector']"
		[Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe NetworkUsageMetricsCollector (global::Android.Content.Context? context) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// One Context argument and a void return. This has to match the Java constructor.
			const string __id = "(Landroid/content/Context;)V";

			// A non-zero handle means this peer already belongs to a Java object, so a second one
			// must not be built.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null context becomes a null Java reference rather than an error on this side.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				// The runtime type is passed so that a managed subclass gets its matching Java
				// type.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The handle has to be bound before FinishCreateInstance runs, which ties the new
				// Java object to this peer.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the context reachable until the Java call is done, even if creation
				// throws.
				global::System.GC.KeepAlive (context);
			}
		}
	}
}
