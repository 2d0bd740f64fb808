/*
 * Exposes a Java Gson type adapter for BoundingBox values to .NET and forwards reads and writes
 * across JNI to the Java object this peer wraps. Calls from .NET go through ReadBoundingBox and
 * the typed Write, which pack handles into JNI argument arrays and invoke the Java method
 * virtually. Calls from Java arrive through the static n_ methods, whose delegates the Get…Handler
 * methods named in the Register attributes build lazily. The untyped Read and Write overrides of
 * the base TypeAdapter funnel into the typed pair. Every method lookup goes through the one static
 * _members table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson.Gson {
	/// <summary>
	/// DoNotGenerateAcw means no Java callable wrapper is produced for this type, so it binds to
	/// the existing Java class named here.
	/// </summary>
	[global::Android.Runtime.Register("com/mapbox/geojson/gson/BoundingBoxTypeAdapter", DoNotGenerateAcw=true)]
	public class BoundingBoxTypeAdapter : global::GoogleGson.TypeAdapter {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='BoundingBoxTypeAdapter']/method[@name='read' and count(parameter)=1 and parameter[1][@type='com.google.gson.stream.JsonReader']]"
		[global::Android.Runtime.Register ("read", "(Lcom/google/gson/stream/JsonReader;)Lcom/mapbox/geojson/BoundingBox;", "GetReadBoundingBox_Lcom_google_gson_stream_JsonReader_Handler")]
		public virtual unsafe global::Com.Mapbox.Geojson.BoundingBox ReadBoundingBox (global::GoogleGson.Stream.JsonReader? @in)
		{

			try {
				// One stack slot per Java parameter; a null reader is passed as a zero handle,
				// which Java receives as null.
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
				__args [0] = new Java.Interop.JniArgumentValue ((@in == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
				// Virtual dispatch lets an override of read in a Java subclass run in place of the
				// base implementation.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("read.(Lcom/google/gson/stream/JsonReader;)Lcom/mapbox/geojson/BoundingBox;", this, __args);
				// TransferLocalRef hands the returned local reference to the wrapper, which then
				// owns and releases it; a null Java result comes back as null.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox?>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the managed reader wrapper alive until the Java call returns, so its
				// handle cannot be released partway through the call.
				GC.KeepAlive (@in);
			}
		}

		/// <summary>
		/// The callback delegate is cached in a static field, so it is built once and stays
		/// reachable while native code holds its function pointer.
		/// </summary>
		static Delegate? cb_read_Lcom_google_gson_stream_JsonReader_;
#pragma warning disable 0169
		/// <summary>
		/// Looked up by the name given in the Register attribute when Java needs the native entry
		/// point for read.
		/// </summary>
		static Delegate GetReadBoundingBox_Lcom_google_gson_stream_JsonReader_Handler ()
		{
			if (cb_read_Lcom_google_gson_stream_JsonReader_ == null)
				cb_read_Lcom_google_gson_stream_JsonReader_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ReadBoundingBox_Lcom_google_gson_stream_JsonReader_);
			return cb_read_Lcom_google_gson_stream_JsonReader_;
		}

		/// <summary>
		/// Runs when Java calls read on an object whose peer is this type: it wraps the raw
		/// handles, calls the managed virtual method so .NET overrides run, and returns a handle to
		/// the result.
		/// </summary>
		static IntPtr n_ReadBoundingBox_Lcom_google_gson_stream_JsonReader_ (IntPtr jnienv, IntPtr native__this, IntPtr native__in)
		{
			// DoNotTransfer leaves the incoming references with the JNI caller, because they are
			// only borrowed for this call.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Gson.BoundingBoxTypeAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var @in = global::Java.Lang.Object.GetObject<global::GoogleGson.Stream.JsonReader> (native__in, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle makes a new local reference for Java to take; a null result becomes
			// a zero handle.
			var __ret = JNIEnv.ToLocalJniHandle (__this.ReadBoundingBox (@in));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='BoundingBoxTypeAdapter']/method[@name='write' and count(parameter)=2 and parameter[1][@type='com.google.gson.stream.JsonWriter'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[global::Android.Runtime.Register ("write", "(Lcom/google/gson/stream/JsonWriter;Lcom/mapbox/geojson/BoundingBox;)V", "GetWrite_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_Handler")]
		public virtual unsafe void Write (global::GoogleGson.Stream.JsonWriter? @out, global::Com.Mapbox.Geojson.BoundingBox? value)
		{

			try {
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				// Both arguments use the same null-to-zero-handle rule as read.
				__args [0] = new Java.Interop.JniArgumentValue ((@out == null) ? IntPtr.Zero : ((global::Java.Lang.Object) @out).Handle);
				__args [1] = new Java.Interop.JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				// Dispatched virtually on the Java object, as with read; the method returns
				// nothing, so there is no result to wrap.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("write.(Lcom/google/gson/stream/JsonWriter;Lcom/mapbox/geojson/BoundingBox;)V", this, __args);
			} finally {
				// Both wrappers stay alive until the Java call has finished using their handles.
				GC.KeepAlive (@out);
				GC.KeepAlive (value);
			}
		}

		/// <summary>
		/// Cached delegate for the write callback, built once on first request.
		/// </summary>
		static Delegate? cb_write_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_;
#pragma warning disable 0169
		static Delegate GetWrite_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_Handler ()
		{
			if (cb_write_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_ == null)
				cb_write_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Write_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_);
			return cb_write_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_;
		}

		/// <summary>
		/// Java-to-.NET entry for write, which wraps the writer and value without taking ownership
		/// and calls the managed typed Write.
		/// </summary>
		static void n_Write_Lcom_google_gson_stream_JsonWriter_Lcom_mapbox_geojson_BoundingBox_ (IntPtr jnienv, IntPtr native__this, IntPtr native__out, IntPtr native_value)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Gson.BoundingBoxTypeAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var @out = global::Java.Lang.Object.GetObject<global::GoogleGson.Stream.JsonWriter> (native__out, JniHandleOwnership.DoNotTransfer);
			var value = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (native_value, JniHandleOwnership.DoNotTransfer);
			__this.Write (@out, value);
		}
#pragma warning restore 0169

		/// <summary>
		/// Implements the untyped base override by calling ReadBoundingBox and recasting the result
		/// as a plain Java object.
		/// </summary>
		public override global::Java.Lang.Object? Read (global::GoogleGson.Stream.JsonReader? p0)
		{
			return global::Android.Runtime.Extensions.JavaCast<Java.Lang.Object> (ReadBoundingBox (p0));
		}

		/// <summary>
		/// The typed overload is virtual, so a subclass that overrides it also receives calls made
		/// through this untyped entry.
		/// </summary>
		public override unsafe void Write (global::GoogleGson.Stream.JsonWriter? p0, global::Java.Lang.Object? p1)
		{
			// The value is cast on the Java side so a plain Java object peer is rewrapped as a
			// BoundingBox; null stays null.
			Write (p0, global::Android.Runtime.Extensions.JavaCast<global::Com.Mapbox.Geojson.BoundingBox> (p1));
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='BoundingBoxTypeAdapter']/constructor[@name='BoundingBoxTypeAdapter' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe BoundingBoxTypeAdapter () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle is already set when this peer is being bound to an existing Java object, and
			// then no new Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// GetType() is passed so that a managed subclass gets an instance of its own Java
			// class; the handle must be stored before FinishCreateInstance runs the Java
			// constructor on it.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Per-class table of JNI members, keyed by the Java class name; every method id used above
		/// is resolved through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/gson/BoundingBoxTypeAdapter", typeof (BoundingBoxTypeAdapter));
		internal static IntPtr class_ref {
			get {
				// Returns the JNI class reference held by _members.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Tells the base class which Java class the members bound in this type belong to.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; who owns it depends on the transfer argument.
		/// </summary>
		protected BoundingBoxTypeAdapter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
