/*
 * Binds an abstract Java Gson TypeAdapterFactory so managed code can both use it and subclass it.
 * Java calls to create(Gson, TypeToken) reach a managed override through a connector. The Register
 * attribute names GetCreate…Handler, which builds and caches a delegate to n_Create…; that
 * callback wraps the JNI arguments and calls the abstract Create. A managed subclass gets its Java
 * peer through the public constructor. A Java object of this class with no managed subclass is
 * wrapped by GeometryAdapterFactoryInvoker, whose Create calls back into Java, and the static
 * Create() asks the Java class for a factory instance.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	/// <summary>
	/// <para>Deserializer/Serializer for GeoJSON Geometry</para>
	/// </summary>
	/// <java-name>
	/// com/mapbox/geojson/GeometryAdapterFactory
	/// </java-name>
	[global::Android.Runtime.Register ("com/mapbox/geojson/GeometryAdapterFactory", DoNotGenerateAcw=true)]
	public abstract class GeometryAdapterFactory : global::Java.Lang.Object, global::GoogleGson.ITypeAdapterFactory {
		/// <summary>
		/// JNI handle of the Java class, read from the shared peer-member table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Lets the Java.Lang.Object base resolve members against this class's peer-member table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference. Subclasses and the invoker use it when the Java object
		/// already exists.
		/// </summary>
		protected GeometryAdapterFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Cached connector delegate, null until the handler is first requested.
		/// </summary>
		static Delegate? cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_;
#pragma warning disable 0169
		/// <summary>
		/// Reached by its name in the Register attribute on Create, not by direct calls. It builds
		/// the delegate once and hands back the same instance afterwards.
		/// </summary>
		static Delegate GetCreate_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_Handler ()
		{
			if (cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_ == null)
				cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_);
			return cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_;
		}

		/// <summary>
		/// Runs when Java calls create on an object backed by a managed subclass. The incoming
		/// references belong to the Java caller, hence DoNotTransfer. The managed result goes back
		/// to Java as a fresh local reference.
		/// </summary>
		static IntPtr n_Create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Mapbox.Geojson.GeometryAdapterFactory __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryAdapterFactory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::GoogleGson.Gson p0 = global::Java.Lang.Object.GetObject<global::GoogleGson.Gson> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::GoogleGson.Reflect.TypeToken p1 = global::Java.Lang.Object.GetObject<global::GoogleGson.Reflect.TypeToken> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			global::GoogleGson.TypeAdapter? __ret = __this.Create (p0, p1);
			return JNIEnv.ToLocalJniHandle (__ret);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryAdapterFactory']/constructor[@name='GeometryAdapterFactory' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe GeometryAdapterFactory () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The handle is already set when Java created the object and is activating its managed
			// peer. Returning here avoids making a second Java instance.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// GetType() is used rather than this class, so a managed subclass gets a peer of its
			// own type. SetHandle attaches the new Java object to this wrapper before
			// FinishCreateInstance completes construction.
			var __rm = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			SetHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryAdapterFactory']/method[@name='create' and count(parameter)=0]"
		[Register ("create", "()Lcom/google/gson/TypeAdapterFactory;", "")]
		public unsafe static global::GoogleGson.ITypeAdapterFactory Create ()
		{
			const string __id = "create.()Lcom/google/gson/TypeAdapterFactory;";
			// Static Java factory with no arguments. Its result is wrapped as the managed
			// ITypeAdapterFactory interface.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			return global::Java.Lang.Object.GetObject<global::GoogleGson.ITypeAdapterFactory> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryAdapterFactory']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.google.gson.Gson'] and parameter[2][@type='com.google.gson.reflect.TypeToken&lt;T&gt;']]"
		[Register ("create", "(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", "GetCreate_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_Handler")]
		public abstract global::GoogleGson.TypeAdapter Create (global::GoogleGson.Gson p0, global::GoogleGson.Reflect.TypeToken p1);

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/GeometryAdapterFactory", typeof (GeometryAdapterFactory));
	}

	[global::Android.Runtime.Register ("com/mapbox/geojson/GeometryAdapterFactory", DoNotGenerateAcw=true)]
	internal class GeometryAdapterFactoryInvoker : GeometryAdapterFactory {
		public GeometryAdapterFactoryInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryAdapterFactory']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.google.gson.Gson'] and parameter[2][@type='com.google.gson.reflect.TypeToken&lt;T&gt;']]"
		[Register ("create", "(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", "GetCreate_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_Handler")]
		public override unsafe global::GoogleGson.TypeAdapter Create (global::GoogleGson.Gson p0, global::GoogleGson.Reflect.TypeToken p1)
		{
			const string __id = "create.(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// The invoker has no managed logic, so it calls create on the Java object itself.
				// Null arguments travel as JNI nulls.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Both argument wrappers stay reachable until the Java call has returned.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Its own peer-member table, keyed to the invoker type. JniPeerMembers and ThresholdType
		/// below return it, while ThresholdClass is inherited unchanged.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/GeometryAdapterFactory", typeof (GeometryAdapterFactoryInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

	}
}
