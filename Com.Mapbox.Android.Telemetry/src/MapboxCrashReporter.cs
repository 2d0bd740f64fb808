/*
 * Wraps a Java crash-reporting class so that managed code can construct it and call its two
 * reportError overloads through JNI. The constructor turns its strings and string collection into
 * local JNI references, creates the Java object, and then releases those references. Each
 * ReportError overload does the same for its own arguments and returns the Java method's boolean.
 * For each overload, a static handler and callback pair lets Java calls reach managed overrides.
 * All calls resolve through the shared static _members table.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Android.Telemetry {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.android.telemetry']/class[@name='MapboxCrashReporter']"
	[global::Android.Runtime.Register ("com/mapbox/android/telemetry/MapboxCrashReporter", DoNotGenerateAcw=true)]
	public class MapboxCrashReporter : global::Java.Lang.Object {

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.android.telemetry']/class[@name='MapboxCrashReporter']/constructor[@name='MapboxCrashReporter' and count(parameter)=4 and parameter[1][@type='com.mapbox.android.telemetry.MapboxTelemetry'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.util.Set&lt;java.lang.String&gt;']]"
		[Register (".ctor", "(Lcom/mapbox/android/telemetry/MapboxTelemetry;Ljava/lang/String;Ljava/lang/String;Ljava/util/Set;)V", "")]
		public unsafe MapboxCrashReporter (global::Com.Mapbox.Android.Telemetry.MapboxTelemetry? telemetry, string? mapboxPackage, string? mapboxModuleVersion, global::System.Collections.Generic.ICollection<string>? allowedStacktracePrefixes) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero Handle means a Java peer is already attached to this instance, so a
			// second Java object is not created.
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_mapboxPackage = JNIEnv.NewString (mapboxPackage);
			IntPtr native_mapboxModuleVersion = JNIEnv.NewString (mapboxModuleVersion);
			// The collection is copied into a Java Set as a local reference, which must be deleted
			// in the finally block below.
			IntPtr native_allowedStacktracePrefixes = global::Android.Runtime.JavaSet<string>.ToLocalJniHandle (allowedStacktracePrefixes);
			try {
				// The four slots follow the JNI signature order: telemetry, package, module
				// version, prefixes. A null telemetry is passed as a null Java reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((telemetry == null) ? IntPtr.Zero : ((global::Java.Lang.Object) telemetry).Handle);
				__args [1] = new JniArgumentValue (native_mapboxPackage);
				__args [2] = new JniArgumentValue (native_mapboxModuleVersion);
				__args [3] = new JniArgumentValue (native_allowedStacktracePrefixes);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/mapbox/android/telemetry/MapboxTelemetry;Ljava/lang/String;Ljava/lang/String;Ljava/util/Set;)V", this.GetType (), __args);
				// The new local reference is handed over to this instance, which then owns it,
				// before FinishCreateInstance completes construction for this managed type.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/mapbox/android/telemetry/MapboxTelemetry;Ljava/lang/String;Ljava/lang/String;Ljava/util/Set;)V", this, __args);
			} finally {
				// These deletions sit in finally, so the local references are released even if
				// creating the instance throws.
				JNIEnv.DeleteLocalRef (native_mapboxPackage);
				JNIEnv.DeleteLocalRef (native_mapboxModuleVersion);
				JNIEnv.DeleteLocalRef (native_allowedStacktracePrefixes);
				// KeepAlive keeps the managed wrappers reachable until the JNI call returns, so
				// their handles stay valid while Java uses them.
				GC.KeepAlive (telemetry);
				GC.KeepAlive (allowedStacktracePrefixes);
			}
		}

		/// <summary>
		/// Holds the delegate, which is created once on first request and reused afterwards.
		/// </summary>
		static Delegate? cb_reportError_Ljava_lang_Throwable_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on ReportError names this method, and the runtime calls it to get
		/// the delegate that binds the Java method to managed code.
		/// </summary>
		static Delegate GetReportError_Ljava_lang_Throwable_Handler ()
		{
			if (cb_reportError_Ljava_lang_Throwable_ == null)
				cb_reportError_Ljava_lang_Throwable_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_ReportError_Ljava_lang_Throwable_);
			return cb_reportError_Ljava_lang_Throwable_;
		}

		/// <summary>
		/// Entry point for calls from Java. It wraps the raw handles without taking ownership and
		/// calls the virtual ReportError, so a managed override receives the call.
		/// </summary>
		static bool n_ReportError_Ljava_lang_Throwable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_throwable)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Android.Telemetry.MapboxCrashReporter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var throwable = global::Java.Lang.Object.GetObject<global::Java.Lang.Throwable> (native_throwable, JniHandleOwnership.DoNotTransfer);
			bool __result = __this.ReportError (throwable);
			return __result;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.android.telemetry']/class[@name='MapboxCrashReporter']/method[@name='reportError' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[Register ("reportError", "(Ljava/lang/Throwable;)Z", "GetReportError_Ljava_lang_Throwable_Handler")]
		public virtual unsafe bool ReportError (global::Java.Lang.Throwable? throwable)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((throwable == null) ? IntPtr.Zero : ((global::Java.Lang.Object) throwable).Handle);
				// The lookup key joins the method name and its JNI signature. The boolean returned
				// by Java is passed straight back to the caller.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("reportError.(Ljava/lang/Throwable;)Z", this, __args);
				return __rm;
			} finally {
				GC.KeepAlive (throwable);
			}
		}

		/// <summary>
		/// Delegate cache for the two-argument overload, filled the same lazy way as the one above.
		/// </summary>
		static Delegate? cb_reportError_Ljava_lang_Throwable_Ljava_util_Map_;
#pragma warning disable 0169
		static Delegate GetReportError_Ljava_lang_Throwable_Ljava_util_Map_Handler ()
		{
			if (cb_reportError_Ljava_lang_Throwable_Ljava_util_Map_ == null)
				cb_reportError_Ljava_lang_Throwable_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_Z) n_ReportError_Ljava_lang_Throwable_Ljava_util_Map_);
			return cb_reportError_Ljava_lang_Throwable_Ljava_util_Map_;
		}

		static bool n_ReportError_Ljava_lang_Throwable_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_throwable, IntPtr native_customData)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Android.Telemetry.MapboxCrashReporter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var throwable = global::Java.Lang.Object.GetObject<global::Java.Lang.Throwable> (native_throwable, JniHandleOwnership.DoNotTransfer);
			// The Java Map handle is wrapped as a string dictionary without taking ownership of
			// the reference.
			var customData = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_customData, JniHandleOwnership.DoNotTransfer);
			bool __result = __this.ReportError (throwable, customData!);
			return __result;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.android.telemetry']/class[@name='MapboxCrashReporter']/method[@name='reportError' and count(parameter)=2 and parameter[1][@type='java.lang.Throwable'] and parameter[2][@type='java.util.Map&lt;java.lang.String, java.lang.String&gt;']]"
		[Register ("reportError", "(Ljava/lang/Throwable;Ljava/util/Map;)Z", "GetReportError_Ljava_lang_Throwable_Ljava_util_Map_Handler")]
		public virtual unsafe bool ReportError (global::Java.Lang.Throwable? throwable, global::System.Collections.Generic.IDictionary<string, string>? customData)
		{
			// The dictionary becomes a local Java Map reference that is deleted in finally once
			// the call ends.
			IntPtr native_customData = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (customData);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((throwable == null) ? IntPtr.Zero : ((global::Java.Lang.Object) throwable).Handle);
				__args [1] = new JniArgumentValue (native_customData);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod ("reportError.(Ljava/lang/Throwable;Ljava/util/Map;)Z", this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_customData);
				GC.KeepAlive (throwable);
				GC.KeepAlive (customData);
			}
		}

		/// <summary>
		/// Exposes the JNI class reference of the bound Java type, taken from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returns the shared member table that every constructor and method call in this class
			// uses.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// ThresholdClass and ThresholdType give the Java class and managed type that this
			// binding maps to.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Shared across all instances and keyed by the Java class name and this managed type. It
		/// is used to look up the constructor and the methods.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/android/telemetry/MapboxCrashReporter", typeof (MapboxCrashReporter));

		/// <summary>
		/// Wraps an existing Java object. The transfer value tells whether this instance takes over
		/// the given reference.
		/// </summary>
		protected MapboxCrashReporter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	}
}
