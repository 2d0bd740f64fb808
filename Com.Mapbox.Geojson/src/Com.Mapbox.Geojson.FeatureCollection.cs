/*
 * Wraps a Java FeatureCollection object so managed code can build one from features or JSON and
 * read back its features, bounding box and JSON text. Every method follows the same path. It names
 * the Java method by name plus JNI signature, turns managed arguments into JNI values, calls
 * through the shared static _members table, and converts the returned local reference into a
 * managed object or string. The class has no public constructor, so instances come from the static
 * FromFeature, FromFeatures and FromJson factories, or from a Java reference wrapped through the
 * internal constructor. Temporary Java arrays, lists and strings made for a call are released in
 * finally blocks after the call returns.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	/// <summary>
	/// <para>Defines a list of geojson features</para>
	/// </summary>
	/// <java-name>
	/// com/mapbox/geojson/FeatureCollection
	/// </java-name>
	[global::Android.Runtime.Register ("com/mapbox/geojson/FeatureCollection", DoNotGenerateAcw=true)]
	public sealed class FeatureCollection : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeoJson, global::Java.IO.ISerializable {
		/// <summary>
		/// Raw JNI handle of the Java class, read from _members. It serves code that needs the
		/// class reference itself rather than a method call.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the inherited Java.Lang.Object machinery this type's peer-member table, so member
		/// lookups resolve against the Java FeatureCollection class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base class which Java class and which managed
		/// type this binding describes. The base class compares them with an instance's runtime
		/// type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference, and transfer decides whether this wrapper takes
		/// ownership of it. This is how the GetObject calls below obtain FeatureCollection
		/// instances for handles returned from Java.
		/// </summary>
		internal FeatureCollection (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			// The key joins the Java method name and its JNI signature, and the peer-member table
			// looks up the Java method by it. Changing either part breaks the lookup at call time.
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			try {
				// Invoked as a virtual instance method on the Java object with no arguments, so an
				// override in a Java subclass is used.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// TransferLocalRef gives the returned local reference to the wrapper. This return
				// has no null-forgiving operator, unlike the factories, so a Java null comes back
				// as a null BoundingBox.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='features' and count(parameter)=0]"
		[Register ("features", "()Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature> Features ()
		{
			const string __id = "features.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the returned Java list as a managed IList of Feature, and the wrapper
				// takes over the local reference.
				return JavaList<global::Com.Mapbox.Geojson.Feature>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeature' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Feature']]"
		[Register ("fromFeature", "(Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromFeature (global::Com.Mapbox.Geojson.Feature feature)
		{
			const string __id = "fromFeature.(Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null feature is sent to Java as IntPtr.Zero, the JNI null; any other value
				// sends the handle of its Java peer.
				__args [0] = new JniArgumentValue (feature == null ? IntPtr.Zero : ((global::Java.Lang.Object) feature).Handle);
				// Static Java call, so no instance is involved. The result is the new collection
				// built on the Java side.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the managed wrapper reachable until the Java call has returned, so its
				// Java peer cannot be released while its handle is in use.
				GC.KeepAlive (feature);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeature' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Feature'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromFeature", "(Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromFeature (global::Com.Mapbox.Geojson.Feature feature, global::Com.Mapbox.Geojson.BoundingBox bbox)
		{
			// Same pattern as the single-feature overload, with bbox as a second argument. bbox
			// may be null and is then sent as a JNI null.
			const string __id = "fromFeature.(Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (feature == null ? IntPtr.Zero : ((global::Java.Lang.Object) feature).Handle);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (feature);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Feature[]']]"
		[Register ("fromFeatures", "([Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::Com.Mapbox.Geojson.Feature[]? features)
		{
			const string __id = "fromFeatures.([Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;";
			// NewArray builds a local Java Feature array from the managed elements. It is made
			// before the try so that finally can always release it.
			IntPtr native_features = JNIEnv.NewArray (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_features);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Cleanup runs only for a non-null input. Elements are first copied back into
				// features, so any element the Java method replaced shows up in the managed array;
				// then the local array reference is deleted.
				if (features != null) {
					JNIEnv.CopyArray (native_features, features);
					JNIEnv.DeleteLocalRef (native_features);
				}
				GC.KeepAlive (features);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Feature[]'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromFeatures", "([Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::Com.Mapbox.Geojson.Feature[]? features, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			const string __id = "fromFeatures.([Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;";
			// Same array handling as the one-argument array overload, with bbox passed as a second
			// argument.
			IntPtr native_features = JNIEnv.NewArray (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_features);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				if (features != null) {
					JNIEnv.CopyArray (native_features, features);
					JNIEnv.DeleteLocalRef (native_features);
				}
				GC.KeepAlive (features);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Feature&gt;']]"
		[Register ("fromFeatures", "(Ljava/util/List;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature>? features)
		{
			const string __id = "fromFeatures.(Ljava/util/List;)Lcom/mapbox/geojson/FeatureCollection;";
			// Turns the managed list into a local Java list reference that the Java method can
			// take.
			IntPtr native_features = JavaList<global::Com.Mapbox.Geojson.Feature>.ToLocalJniHandle (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_features);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Unlike the array overloads, the list reference is deleted with no null check and
				// nothing is copied back into features.
				JNIEnv.DeleteLocalRef (native_features);
				GC.KeepAlive (features);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromFeatures' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Feature&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromFeatures", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromFeatures (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Feature>? features, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			const string __id = "fromFeatures.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;";
			// Same list conversion as the one-argument list overload; bbox travels as a second JNI
			// argument.
			IntPtr native_features = JavaList<global::Com.Mapbox.Geojson.Feature>.ToLocalJniHandle (features);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_features);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_features);
				GC.KeepAlive (features);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/FeatureCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.FeatureCollection FromJson (string? json)
		{
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/FeatureCollection;";
			// NewString makes a local Java string from json. The finally block deletes it whether
			// the call returns or throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.FeatureCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string? ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// GetString converts the returned Java string to a managed string and releases the
				// local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string? Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			try {
				// Same call-and-convert path as ToJson, returning the string given by the Java
				// type() method.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='FeatureCollection']/method[@name='typeAdapter' and count(parameter)=1 and parameter[1][@type='com.google.gson.Gson']]"
		[Register ("typeAdapter", "(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;", "")]
		public unsafe static global::GoogleGson.TypeAdapter TypeAdapter (global::GoogleGson.Gson gson)
		{
			const string __id = "typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null gson is sent as a JNI null; otherwise its Java peer's handle is sent.
				__args [0] = new JniArgumentValue (gson == null ? IntPtr.Zero : ((global::Java.Lang.Object) gson).Handle);
				// Static Java call that returns the Gson TypeAdapter provided by the Java class,
				// wrapped as a managed TypeAdapter.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (gson);
			}
		}

		/// <summary>
		/// Shared table of the Java class's constructors, instance methods and static methods,
		/// keyed to FeatureCollection. Every member above routes its Java calls through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/FeatureCollection", typeof (FeatureCollection));
	}
}
