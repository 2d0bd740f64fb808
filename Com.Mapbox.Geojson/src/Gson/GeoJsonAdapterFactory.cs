/*
 * Binds an abstract Java Gson type adapter factory and a nested concrete subclass for use from
 * .NET. The static Create returns the object produced by the Java class's static create method,
 * typed only as the Gson factory interface. The two-argument Create is abstract here: Java calls
 * reach it through n_Create…, which wraps the handles and dispatches to the managed override,
 * while the nested class's override goes the other way and invokes the Java method. Each class
 * keeps its own static _members table, so lookups resolve against the Java class named in it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson.Gson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory']"
	[Register ("com/mapbox/geojson/gson/GeoJsonAdapterFactory", DoNotGenerateAcw=true)]
	public abstract class GeoJsonAdapterFactory : global::Java.Lang.Object, global::GoogleGson.ITypeAdapterFactory {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.google.gson.Gson'] and parameter[2][@type='com.google.gson.reflect.TypeToken']]"
		[global::Android.Runtime.Register ("create", "(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", "GetCreate_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_Handler")]
		public abstract global::GoogleGson.TypeAdapter? Create (global::GoogleGson.Gson? p0, global::GoogleGson.Reflect.TypeToken? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory']/method[@name='create' and count(parameter)=0]"
		[Register ("create", "()Lcom/google/gson/TypeAdapterFactory;", "")]
		public static unsafe global::GoogleGson.ITypeAdapterFactory? Create ()
		{
			// JNI method id made of the method name and its signature, which takes no arguments
			// and returns a TypeAdapterFactory.
			const string __id = "create.()Lcom/google/gson/TypeAdapterFactory;";
			try {
				// A static call with no arguments, so null is passed in place of an argument
				// array.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// Only the interface type is known here, so GetObject supplies a wrapper that
				// implements ITypeAdapterFactory for the returned reference.
				return global::Java.Lang.Object.GetObject<global::GoogleGson.ITypeAdapterFactory>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory']/constructor[@name='GeoJsonAdapterFactory' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe GeoJsonAdapterFactory () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already present when a Java object is being wrapped, and then
			// construction stops here.
			if (Handle != IntPtr.Zero)
				return;

			// Creates the Java object for the runtime type, stores its handle, and only then runs
			// the Java constructor.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Cached delegate for Java calls to the two-argument create.
		/// </summary>
		static Delegate? cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on the abstract Create and resolved when Java first
		/// needs the native entry.
		/// </summary>
		static Delegate GetCreate_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_Handler ()
		{
			if (cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_ == null)
				cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_Create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_);
			return cb_create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_;
		}

		/// <summary>
		/// Runs when Java calls create on a managed subclass; the abstract managed Create is
		/// dispatched to that subclass's override.
		/// </summary>
		static IntPtr n_Create_Lcom_google_gson_Gson_Lcom_google_gson_reflect_TypeToken_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Gson.GeoJsonAdapterFactory> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::GoogleGson.Gson> (native_p0, JniHandleOwnership.DoNotTransfer);
			var p1 = global::Java.Lang.Object.GetObject<global::GoogleGson.Reflect.TypeToken> (native_p1, JniHandleOwnership.DoNotTransfer);
			// The adapter returned by the override is handed back to Java as a new local
			// reference, or as a zero handle when it is null.
			var __ret = JNIEnv.ToLocalJniHandle (__this.Create (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Static JNI member table for the outer Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/gson/GeoJsonAdapterFactory", typeof (GeoJsonAdapterFactory));
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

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
		/// Wraps an existing Java reference; used by subclasses and by the wrapper machinery.
		/// </summary>
		protected GeoJsonAdapterFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Concrete nested subclass bound to the Java nested class; its own _members table makes
		/// its calls target that nested class rather than the outer one.
		/// </summary>
		[global::Android.Runtime.Register ("com/mapbox/geojson/gson/GeoJsonAdapterFactory$GeoJsonAdapterFactoryIml", DoNotGenerateAcw=true)]
		public sealed class GeoJsonAdapterFactoryIml : global::Com.Mapbox.Geojson.Gson.GeoJsonAdapterFactory {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory.GeoJsonAdapterFactoryIml']/method[@name='create' and count(parameter)=2 and parameter[1][@type='com.google.gson.Gson'] and parameter[2][@type='com.google.gson.reflect.TypeToken']]"
			[global::Android.Runtime.Register ("create", "(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", "")]
			[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
			public override unsafe global::GoogleGson.TypeAdapter? Create (global::GoogleGson.Gson? gson, global::GoogleGson.Reflect.TypeToken? type)
			{

				try {
					// Null gson or type arguments are passed to Java as zero handles.
					Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [2];
					__args [0] = new Java.Interop.JniArgumentValue ((gson == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gson).Handle);
					__args [1] = new Java.Interop.JniArgumentValue ((type == null) ? IntPtr.Zero : ((global::Java.Lang.Object) type).Handle);
					// The abstract-method invoke dispatches on the Java object's runtime class, so
					// its Java implementation of create runs.
					var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("create.(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;", this, __args);
					// The returned local reference passes to the wrapper; a null adapter comes
					// back as null.
					return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter?>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps both argument wrappers alive until Java has finished with their
					// handles.
					GC.KeepAlive (gson);
					GC.KeepAlive (type);
				}
			}
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/gson/GeoJsonAdapterFactory$GeoJsonAdapterFactoryIml", typeof (GeoJsonAdapterFactoryIml));

			/// <summary>
			/// new hides the outer class_ref, so this property returns the nested Java class.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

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
			/// Internal, so from outside the assembly only the public constructor creates
			/// instances.
			/// </summary>
			internal GeoJsonAdapterFactoryIml (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeoJsonAdapterFactory.GeoJsonAdapterFactoryIml']/constructor[@name='GeoJsonAdapterFactory.GeoJsonAdapterFactoryIml' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe GeoJsonAdapterFactoryIml () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Same early return as the outer constructor when a handle is already bound.
				if (Handle != IntPtr.Zero)
					return;

				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			}
		}
	}
}
