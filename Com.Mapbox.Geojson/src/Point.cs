/*
 * Wraps a Java GeoJSON point so C# code can build points from longitude, latitude and optional
 * altitude and bounding box, parse or write JSON, and read the values back. Every member forwards
 * through the shared static _members table, which maps JNI name-and-descriptor keys to the Java
 * methods of com/mapbox/geojson/Point. Factories pack their arguments into a stack buffer in Java
 * parameter order, call the static Java method and wrap the returned local reference. Getters call
 * the Java method on this instance's peer and return the primitive, string, list or wrapper.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/Point", DoNotGenerateAcw=true)]
	public sealed class Point : global::Java.Lang.Object {


		/// <summary>
		/// Java class handle resolved through _members, hiding the base member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives base-class machinery the Point member table instead of the base one.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Mirroring Java API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Same class handle as class_ref, reported to the base type.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Mirroring Java API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed type registered in _members, here Point.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Mirroring Java API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java Point reference; transfer states how the base constructor treats
		/// the incoming handle.
		/// </summary>
		internal Point (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public unsafe bool HasAltitude {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='hasAltitude' and count(parameter)=0]"
			[Register ("hasAltitude", "()Z", "")]
			get {
				// Descriptor ()Z means no arguments and a Java boolean result, read through the
				// Boolean invoke variant and returned as bool.
				const string __id = "hasAltitude.()Z";

				// Calls the peer on every read; nothing is cached, so each read crosses JNI.
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Shared lookup table for every member of Point; being static readonly, it is set when the
		/// type initializes, before HasAltitude or any method can use it.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("com/mapbox/geojson/Point", typeof (Point));


		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='altitude' and count(parameter)=0]"
		[Register ("altitude", "()D", "")]
		public unsafe double Altitude ()
		{
			// ()D returns a Java double, handed back without conversion; HasAltitude is the
			// separate check for whether the point carries an altitude.
			const string __id = "altitude.()D";

			var __rm = _members.InstanceMethods.InvokeAbstractDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox? Bbox ()
		{
			// Returns the peer's box wrapped with ownership of the local reference; declared
			// nullable.
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='coordinates' and count(parameter)=0]"
		[Register ("coordinates", "()Ljava/util/List;", "")]
		public unsafe IList<global::Java.Lang.Double> Coordinates ()
		{
			// Coordinates come back as a Java list of boxed java.lang.Double rather than C#
			// doubles, in GeoJSON position order.
			const string __id = "coordinates.()Ljava/util/List;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Android.Runtime.JavaList<global::Java.Lang.Double>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromJson (string json)
		{
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Point;";
			// Java string made from json, owned by this method and deleted in finally even if the
			// call throws.
			IntPtr native_json = global::Android.Runtime.JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=2 and parameter[1][@type='double'] and parameter[2][@type='double']]"
		[Register ("fromLngLat", "(DD)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude)
		{
			// (DD) takes two Java doubles, longitude first. FromLngLat(13.4, 52.5) puts 13.4 in
			// slot 0 as longitude and 52.5 in slot 1 as latitude, so swapping the C# arguments
			// swaps the axes.
			const string __id = "fromLngLat.(DD)Lcom/mapbox/geojson/Point;";
			// Doubles are copied into the buffer by value, so there is no handle to keep alive or
			// delete, and no try/finally.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (longitude);
			__args [1] = new JniArgumentValue (latitude);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=3 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLat", "(DDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// The third slot is an object reference, so this overload needs try/finally to keep
			// bbox alive.
			const string __id = "fromLngLat.(DDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (longitude);
				__args [1] = new JniArgumentValue (latitude);
				// A null bbox becomes IntPtr.Zero, which the Java factory receives as null.
				__args [2] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=3 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double']]"
		[Register ("fromLngLat", "(DDD)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude, double altitude)
		{
			// (DDD) takes three doubles in the order longitude, latitude, altitude; for example,
			// (13.4, 52.5, 34.0) fills slots 0, 1 and 2 with those values.
			const string __id = "fromLngLat.(DDD)Lcom/mapbox/geojson/Point;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue (longitude);
			__args [1] = new JniArgumentValue (latitude);
			__args [2] = new JniArgumentValue (altitude);
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='fromLngLat' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromLngLat", "(DDDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Point FromLngLat (double longitude, double latitude, double altitude, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Combines the altitude overload with a box; bbox sits in slot 3, after all three
			// doubles, matching the descriptor order.
			const string __id = "fromLngLat.(DDDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (longitude);
				__args [1] = new JniArgumentValue (latitude);
				__args [2] = new JniArgumentValue (altitude);
				__args [3] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// bbox is the only managed object here; the doubles need no keep-alive.
				global::System.GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='latitude' and count(parameter)=0]"
		[Register ("latitude", "()D", "")]
		public unsafe double Latitude ()
		{
			// Reads the latitude double from the peer on each call.
			const string __id = "latitude.()D";

			var __rm = _members.InstanceMethods.InvokeAbstractDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='longitude' and count(parameter)=0]"
		[Register ("longitude", "()D", "")]
		public unsafe double Longitude ()
		{
			// Reads the longitude double from the peer; nothing is cached on the C# side.
			const string __id = "longitude.()D";

			var __rm = _members.InstanceMethods.InvokeAbstractDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string ToJson ()
		{
			// Serializes on the Java side; GetString copies the result into a C# string and takes
			// over the local reference.
			const string __id = "toJson.()Ljava/lang/String;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string Type ()
		{
			// Same conversion as ToJson, applied to the string from the Java type method.
			const string __id = "type.()Ljava/lang/String;";

			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Point']/method[@name='typeAdapter' and count(parameter)=1 and parameter[1][@type='com.google.gson.Gson']]"
		[Register ("typeAdapter", "(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;", "")]
		public static unsafe global::GoogleGson.TypeAdapter TypeAdapter (global::GoogleGson.Gson gson)
		{
			// Builds a Gson TypeAdapter for points from the given Gson; gson's handle is borrowed,
			// sent as IntPtr.Zero when null, and kept alive until the call ends.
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
