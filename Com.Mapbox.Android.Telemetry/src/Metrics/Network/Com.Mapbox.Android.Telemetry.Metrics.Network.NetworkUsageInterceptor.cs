/*
 * Exposes a Java network-usage interceptor to .NET: managed code can create the Java object and
 * call its intercept method, and Java calls to intercept are routed back to the managed Intercept.
 * The constructor builds the Java instance over JNI from a metrics collector handle. Intercept
 * forwards to the Java method through a virtual call. Every member resolves its JNI class and
 * methods through the one shared _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Android.Telemetry.Metrics.Network
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.android.telemetry.metrics.network']/class[@name='NetworkUsageInterceptor']"
	[global::Android.Runtime.Register ("com/mapbox/android/telemetry/metrics/network/NetworkUsageInterceptor", DoNotGenerateAcw=true)]
	public partial class NetworkUsageInterceptor : global::Java.Lang.Object, global::Square.OkHttp3.IInterceptor
	{
		/// <summary>
		/// Cached marshalling delegate. It is built on first request and reused after that.
		/// </summary>
		static Delegate? cb_intercept_Lokhttp3_Interceptor_Chain_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on Intercept names this method, so the runtime asks it for the
		/// delegate when it binds the Java intercept method to managed code.
		/// </summary>
		static Delegate GetIntercept_Lokhttp3_Interceptor_Chain_Handler ()
		{
			if (cb_intercept_Lokhttp3_Interceptor_Chain_ == null)
				cb_intercept_Lokhttp3_Interceptor_Chain_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Intercept_Lokhttp3_Interceptor_Chain_);
			return cb_intercept_Lokhttp3_Interceptor_Chain_;
		}

		/// <summary>
		/// Entry point when Java calls intercept. It wraps the JNI handles without taking ownership
		/// and calls the virtual Intercept, so a managed override runs. It then hands Java a new
		/// local reference to the response.
		/// </summary>
		static IntPtr n_Intercept_Lokhttp3_Interceptor_Chain_ (IntPtr jnienv, IntPtr native__this, IntPtr native_chain)
		{
			global::Com.Mapbox.Android.Telemetry.Metrics.Network.NetworkUsageInterceptor __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Android.Telemetry.Metrics.Network.NetworkUsageInterceptor> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Square.OkHttp3.IInterceptorChain? chain = global::Java.Lang.Object.GetObject<global::Square.OkHttp3.IInterceptorChain> (native_chain, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Intercept (chain));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_ctor_Lcom_mapbox_android_telemetry_metrics_network_NetworkUsageMetricsCollector_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.android.telemetry.metrics.network']/class[@name='NetworkUsageInterceptor']/constructor[@name='NetworkUsageInterceptor' and count(parameter)=1 and parameter[1][@type='com.mapbox.android.telemetry.metrics.network.NetworkUsageMetricsCollector']]"
		[Register (".ctor", "(Lcom/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector;)V", "")]
		public unsafe NetworkUsageInterceptor (global::Com.Mapbox.Android.Telemetry.Metrics.Network.NetworkUsageMetricsCollector? metricsCollector)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when a Java object backs this instance, so no second Java
			// object is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null collector is passed to Java as a null reference.
				__args [0] = new JniArgumentValue (metricsCollector == null ? IntPtr.Zero : ((global::Java.Lang.Object) metricsCollector).Handle);
				// Java object creation is split into steps. The object is allocated first. This
				// peer takes ownership of the local reference through SetHandle, and only then
				// does FinishCreateInstance run the Java constructor.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/mapbox/android/telemetry/metrics/network/NetworkUsageMetricsCollector;)V", this, __args);
			} finally {
				// Keeps the collector wrapper, and so its handle, alive until the JNI call has
				// used it.
				GC.KeepAlive (metricsCollector);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.android.telemetry.metrics.network']/class[@name='NetworkUsageInterceptor']/method[@name='intercept' and count(parameter)=1 and parameter[1][@type='okhttp3.Interceptor.Chain']]"
		[Register ("intercept", "(Lokhttp3/Interceptor$Chain;)Lokhttp3/Response;", "GetIntercept_Lokhttp3_Interceptor_Chain_Handler")]
		public virtual unsafe global::Square.OkHttp3.Response? Intercept (global::Square.OkHttp3.IInterceptorChain? chain)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (chain == null ? IntPtr.Zero : ((global::Java.Lang.Object) chain).Handle);
				// A virtual invoke, so a Java subclass override of intercept is the one that runs.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("intercept.(Lokhttp3/Interceptor$Chain;)Lokhttp3/Response;", this, __args);
				// Takes over the returned local reference.
				return global::Java.Lang.Object.GetObject<global::Square.OkHttp3.Response> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (chain);
			}
		}

		/// <summary>
		/// Built from the Java class name and shared by all members of this type for JNI lookups.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/android/telemetry/metrics/network/NetworkUsageInterceptor", typeof (NetworkUsageInterceptor));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// JNI class reference of the bound Java type, read by the base class.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Used by the runtime to wrap an existing Java object. The transfer value decides who owns
		/// the handle.
		/// </summary>
		protected NetworkUsageInterceptor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
