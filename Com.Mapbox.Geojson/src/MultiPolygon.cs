/*
 * Exposes a Java multi-polygon GeoJSON object to C# by forwarding each call across JNI to the Java
 * peer behind the instance. Every member goes through the shared static _members table, which
 * binds the Java class name to this managed type and finds each method by its name-and-descriptor
 * key string. Static factories turn their C# arguments into JNI values, call the Java static
 * factory, and wrap the returned local reference as a managed MultiPolygon. Instance accessors
 * call the Java method on this object's peer and wrap or convert what comes back. The constructor
 * is internal, so outside code gets instances through the factories.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/MultiPolygon", DoNotGenerateAcw=true)]
	public sealed class MultiPolygon : global::Java.Lang.Object {


		/// <summary>
		/// Handle of the Java class reference that _members holds for
		/// com/mapbox/geojson/MultiPolygon; `new` hides the base class member of the same name so
		/// this type reports its own class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands base-class machinery that looks members up through this property the MultiPolygon
		/// table instead of the base one.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Mirroring Java API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this binding's Java class handle to the base type; it is the same handle
		/// class_ref returns.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Mirroring Java API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the managed type registered with _members, here MultiPolygon, to the base type
		/// alongside ThresholdClass.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Mirroring Java API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer tells the base constructor how to treat the
		/// incoming handle, so callers must pass the ownership that matches how they got
		/// javaReference.
		/// </summary>
		internal MultiPolygon (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Single table shared by all instances and static calls, pairing the JNI class name with
		/// typeof(MultiPolygon) and resolving methods from the key strings passed in. Being static
		/// readonly, it is set during type initialization, before any member above can read it.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/mapbox/geojson/MultiPolygon", typeof (MultiPolygon));


		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox? Bbox ()
		{
			// Key is the Java method name, a dot, then its JNI descriptor (no arguments, returns
			// com.mapbox.geojson.BoundingBox); it must match the Java method exactly for the
			// lookup to find it.
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";

			// Calls bbox on this object's Java peer; the JNI result is a local reference that the
			// next line takes over.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// TransferLocalRef hands the local reference to GetObject, which supplies the managed
			// wrapper; the return type is declared nullable.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='coordinates' and count(parameter)=0]"
		[Register ("coordinates", "()Ljava/util/List;", "")]
		public unsafe IList<IList<IList<global::Com.Mapbox.Geojson.Point>>> Coordinates ()
		{
			// The descriptor only says java.util.List; the three-level element type comes from the
			// C# declaration, not from the JNI signature.
			const string __id = "coordinates.()Ljava/util/List;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Wraps the returned Java list as a JavaList whose elements are read as lists of lists
			// of Point, matching GeoJSON's nesting of polygons, rings and positions; ownership of
			// the local reference passes to the wrapper.
			return global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromJson (string json)
		{
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPolygon;";
			// Creates a Java string local reference from json; nothing else owns it, so the
			// finally block must delete it.
			IntPtr native_json = global::Android.Runtime.JNIEnv.NewString (json);
			try {
				// Stack buffer holding the one JNI argument, the string handle; it is valid only
				// while this method runs.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				// Static call with no instance; parsing happens on the Java side.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs even when the invocation throws, so repeated calls do not leave string
				// local references behind.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromLngLats' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;&gt;']]"
		[Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromLngLats (IList<IList<IList<global::Com.Mapbox.Geojson.Point>>> points)
		{
			// The descriptor erases the nested generic type; the Java method only sees a
			// java.util.List.
			const string __id = "fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;";
			// Converts the nested C# lists into a Java list local reference before the try block,
			// so the finally block can always free it.
			IntPtr native_points = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps points reachable until the JNI call has returned.
				global::System.GC.KeepAlive (points);
				// Deleted only after the call, since the Java method must receive a live handle.
				JNIEnv.DeleteLocalRef (native_points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromLngLats' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;java.util.List&lt;java.util.List&lt;com.mapbox.geojson.Point&gt;&gt;&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLats", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromLngLats (IList<IList<IList<global::Com.Mapbox.Geojson.Point>>> points, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Differs from the one-argument overload only by the trailing BoundingBox in the
			// descriptor, which is how _members tells the two apart.
			const string __id = "fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;";
			IntPtr native_points = global::Android.Runtime.JavaList<global::System.Collections.Generic.IList<global::System.Collections.Generic.IList<global::Com.Mapbox.Geojson.Point>>>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_points);
				// A null bbox is sent as IntPtr.Zero, which Java receives as null; otherwise the
				// existing wrapper's handle is passed directly, so unlike points it needs no
				// conversion.
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (points);
				// bbox's handle is borrowed, not created here, so it is kept alive but never
				// deleted.
				global::System.GC.KeepAlive (bbox);
				JNIEnv.DeleteLocalRef (native_points);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygon' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Polygon']]"
		[Register ("fromPolygon", "(Lcom/mapbox/geojson/Polygon;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromPolygon (global::Com.Mapbox.Geojson.Polygon polygon)
		{
			// Passes an existing Polygon wrapper's handle; no new reference is created, so the
			// finally block only keeps polygon alive and deletes nothing.
			const string __id = "fromPolygon.(Lcom/mapbox/geojson/Polygon;)Lcom/mapbox/geojson/MultiPolygon;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null polygon is not rejected here and reaches Java as null, although the
				// parameter is not declared nullable.
				__args [0] = new JniArgumentValue (polygon == null ? IntPtr.Zero : ((global::Java.Lang.Object) polygon).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Without KeepAlive, polygon could be finalized after its handle is read but
				// before Java has used it.
				global::System.GC.KeepAlive (polygon);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygon' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Polygon'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromPolygon", "(Lcom/mapbox/geojson/Polygon;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromPolygon (global::Com.Mapbox.Geojson.Polygon polygon, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Two borrowed handles, polygon then bbox, in descriptor order; each becomes
			// IntPtr.Zero when null.
			const string __id = "fromPolygon.(Lcom/mapbox/geojson/Polygon;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (polygon == null ? IntPtr.Zero : ((global::Java.Lang.Object) polygon).Handle);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (polygon);
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygons' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Polygon&gt;']]"
		[Register ("fromPolygons", "(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromPolygons (IList<global::Com.Mapbox.Geojson.Polygon> polygons)
		{
			// A single-level list of Polygon wrappers, converted into a Java list handle that this
			// method owns and deletes.
			const string __id = "fromPolygons.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;";
			IntPtr native_polygons = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Polygon>.ToLocalJniHandle (polygons);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_polygons);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// polygons stays reachable through the call, and only then is the converted list
				// handle released.
				global::System.GC.KeepAlive (polygons);
				JNIEnv.DeleteLocalRef (native_polygons);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='fromPolygons' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.mapbox.geojson.Polygon&gt;'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromPolygons", "(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;", "")]
		public static unsafe global::Com.Mapbox.Geojson.MultiPolygon? FromPolygons (IList<global::Com.Mapbox.Geojson.Polygon> polygons, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Adds an optional bbox; only native_polygons is created here, so it is the only
			// handle deleted.
			const string __id = "fromPolygons.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;";
			IntPtr native_polygons = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Polygon>.ToLocalJniHandle (polygons);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_polygons);
				__args [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.MultiPolygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (polygons);
				global::System.GC.KeepAlive (bbox);
				JNIEnv.DeleteLocalRef (native_polygons);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='polygons' and count(parameter)=0]"
		[Register ("polygons", "()Ljava/util/List;", "")]
		public unsafe IList<global::Com.Mapbox.Geojson.Polygon> Polygons ()
		{
			// Instance call returning the Java list of contained polygons, read as Polygon
			// wrappers rather than the nested Point lists that Coordinates gives.
			const string __id = "polygons.()Ljava/util/List;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Polygon>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string ToJson ()
		{
			// GetString copies the returned java.lang.String into a C# string and, given
			// TransferLocalRef, takes over the local reference.
			const string __id = "toJson.()Ljava/lang/String;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string Type ()
		{
			// Same string conversion as ToJson, applied to the Java type method's result.
			const string __id = "type.()Ljava/lang/String;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='MultiPolygon']/method[@name='typeAdapter' and count(parameter)=1 and parameter[1][@type='com.google.gson.Gson']]"
		[Register ("typeAdapter", "(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;", "")]
		public static unsafe global::GoogleGson.TypeAdapter TypeAdapter (global::GoogleGson.Gson gson)
		{
			// Static factory for a Gson TypeAdapter tied to the given Gson; gson's handle is
			// borrowed, sent as IntPtr.Zero when null, and kept alive until the call ends.
			const string __id = "typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (gson == null ? IntPtr.Zero : ((global::Java.Lang.Object) gson).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (gson);
			}
		}

	}
}
