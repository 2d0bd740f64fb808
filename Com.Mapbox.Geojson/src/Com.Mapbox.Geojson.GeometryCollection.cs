/*
 * Wraps a Java GeometryCollection so managed code can build one from geometries or JSON and read
 * back its geometries, bounding box and JSON text. It implements IGeometry as well as IGeoJson, so
 * a collection can be passed wherever a geometry is accepted, including inside the list given to
 * FromGeometries. Each method names the Java method by name plus JNI signature, converts arguments
 * to JNI values, calls through the shared static _members table, and wraps the returned local
 * reference. Temporary Java lists and strings are deleted in finally, and argument wrappers are
 * kept alive until the call returns.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	/// <summary>
	/// <para>Defines a geojson geometry collection</para>
	/// </summary>
	/// <java-name>
	/// com/mapbox/geojson/GeometryCollection
	/// </java-name>
	[global::Android.Runtime.Register ("com/mapbox/geojson/GeometryCollection", DoNotGenerateAcw=true)]
	public sealed class GeometryCollection : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry, global::Com.Mapbox.Geojson.IGeoJson, global::Java.IO.ISerializable {
		/// <summary>
		/// JNI handle of the Java class, read from _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base class this type's peer-member table for member lookups.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType identify the Java class and managed type this binding
		/// covers, for comparison with an instance's runtime type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// There is no public constructor. Instances come from the static factories, or from a Java
		/// reference wrapped here, with transfer deciding who owns it.
		/// </summary>
		internal GeometryCollection (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			try {
				// Virtual instance call with no arguments, so an override in a Java subclass is
				// used.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Unlike the factories, this return has no null-forgiving operator, so a Java null
				// yields a null BoundingBox.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometries' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Geometry&gt;']]"
		[Register ("fromGeometries", "(Ljava/util/List;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.GeometryCollection FromGeometries (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry>? geometries)
		{
			const string __id = "fromGeometries.(Ljava/util/List;)Lcom/mapbox/geojson/GeometryCollection;";
			// Converts the managed geometry list into a local Java list reference. It is made
			// before the try so finally can delete it.
			IntPtr native_geometries = JavaList<global::Com.Mapbox.Geojson.IGeometry>.ToLocalJniHandle (geometries);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_geometries);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Deleted even when the Java call throws; nothing is copied back into geometries.
				JNIEnv.DeleteLocalRef (native_geometries);
				GC.KeepAlive (geometries);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometries' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Geometry&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometries", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.GeometryCollection FromGeometries (global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry>? geometries, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Same list conversion as the one-argument overload, with bbox added as a second JNI
			// argument.
			const string __id = "fromGeometries.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;";
			IntPtr native_geometries = JavaList<global::Com.Mapbox.Geojson.IGeometry>.ToLocalJniHandle (geometries);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_geometries);
				// A null bbox is sent as IntPtr.Zero; otherwise the handle of its Java peer is
				// sent.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_geometries);
				GC.KeepAlive (geometries);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometry' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Geometry']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.GeometryCollection FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry)
		{
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/GeometryCollection;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null geometry goes to Java as IntPtr.Zero. Otherwise the value is cast to
				// Java.Lang.Object for its handle, which throws InvalidCastException if the
				// IGeometry is not a Java-backed object.
				__args [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the geometry wrapper reachable until the Java call has returned, so its
				// peer is not released mid-call.
				GC.KeepAlive (geometry);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromGeometry' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.GeometryCollection FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Same as the single-geometry overload, with both arguments kept alive in finally.
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (geometry);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/GeometryCollection;", "")]
		public unsafe static global::Com.Mapbox.Geojson.GeometryCollection FromJson (string? json)
		{
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/GeometryCollection;";
			// NewString makes a local Java string from json. The finally block deletes it whether
			// the call returns or throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.GeometryCollection> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='geometries' and count(parameter)=0]"
		[Register ("geometries", "()Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.IGeometry> Geometries ()
		{
			const string __id = "geometries.()Ljava/util/List;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Wraps the returned Java list as a managed IList of IGeometry, and the wrapper
				// takes over the local reference.
				return JavaList<global::Com.Mapbox.Geojson.IGeometry>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string? ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// GetString converts the returned Java string to managed text and releases the
				// local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string? Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// Same path as ToJson, returning the Java type() string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='GeometryCollection']/method[@name='typeAdapter' and count(parameter)=1 and parameter[1][@type='com.google.gson.Gson']]"
		[Register ("typeAdapter", "(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;", "")]
		public unsafe static global::GoogleGson.TypeAdapter TypeAdapter (global::GoogleGson.Gson gson)
		{
			const string __id = "typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null gson is sent to Java as a JNI null.
				__args [0] = new JniArgumentValue (gson == null ? IntPtr.Zero : ((global::Java.Lang.Object) gson).Handle);
				// Static Java call returning the Gson TypeAdapter that the Java class provides.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				GC.KeepAlive (gson);
			}
		}

		/// <summary>
		/// Shared peer-member table keyed to GeometryCollection; every member above sends its Java
		/// calls through it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/GeometryCollection", typeof (GeometryCollection));
	}
}
