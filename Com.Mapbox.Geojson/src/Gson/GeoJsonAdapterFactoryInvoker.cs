/*
 * Lets .NET hold and call a Java GeoJsonAdapterFactory object for which no other managed wrapper
 * type applies. It is a concrete subclass of the abstract binding, registered to the same Java
 * class, and its Create forwards each call to the Java method on the wrapped object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson.Gson {

	/// <summary>
	/// Registered to the same Java class as the abstract type, so wrapped references of that class
	/// can be given a concrete instance of this type.
	/// </summary>
	[global::Android.Runtime.Register ("com/mapbox/geojson/gson/GeoJsonAdapterFactory", DoNotGenerateAcw=true)]
	internal class GeoJsonAdapterFactoryInvoker : GeoJsonAdapterFactory {
		/// <summary>
		/// Only built around an existing Java reference; there is no constructor that creates a new
		/// Java object.
		/// </summary>
		public GeoJsonAdapterFactoryInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}
		/// <summary>
		/// Member table for the same Java class, keyed to this invoker type.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/gson/GeoJsonAdapterFactory", typeof (GeoJsonAdapterFactoryInvoker));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this invoker as the managed type whose members are bound here.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.google.gson.Gson'] and parameter[2][@type='com.google.gson.reflect.TypeToken']]"
		[global::Android.Runtime.Register ("create", "(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", "GetCreate_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_Handler")]
		public override unsafe global::GoogleGson.TypeAdapter? Create (global::GoogleGson.Gson? p0, global::GoogleGson.Reflect.TypeToken? p1)
		{

			try {
				// Null arguments are passed to Java as zero handles.
				Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
				__args [0] = new Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new Java.Interop.JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// Dispatches on the runtime class of the wrapped Java object, so whatever
				// implementation that object has runs.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("create.(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", this, __args);
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter?>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps both argument wrappers alive until the Java call returns.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

	}
}
