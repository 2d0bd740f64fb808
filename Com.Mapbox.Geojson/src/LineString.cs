/*
 * Wraps the Java LineString geometry. Instances come either from the runtime wrapping Java objects
 * or from the two static factories, which parse GeoJSON text or take a list of points. Each
 * instance method makes a virtual call on the Java object and converts the result. Each factory
 * converts its argument into a Java local reference, calls the static Java method, wraps the
 * returned object, and then releases the argument reference in a finally block.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='LineString']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/LineString", DoNotGenerateAcw=true)]
	public sealed class LineString : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeometry, global::Java.IO.ISerializable {

		/// <summary>
		/// One table for the Java class, shared by every wrapper and by the static factories.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/LineString", typeof (LineString));

		/// <summary>
		/// Declared with new because it hides the class_ref that is inherited from the base wrapper
		/// type.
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
		/// Internal, so outside code can only get instances through the factories or from other
		/// Java calls.
		/// </summary>
		internal LineString (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox? Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			// A virtual call, so the Java object decides the bounding box. The result may be null.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("coordinates", "()Ljava/util/List;", "")]
		public unsafe IList<global::Com.Mapbox.Geojson.Point> Coordinates ()
		{
			const string __id = "coordinates.()Ljava/util/List;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// The returned IList is backed by the Java list and is not a managed copy.
			return global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromJson (string json)
		{
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/LineString;";
			// The JSON text is copied into a Java string. It is released below even if parsing
			// throws.
			IntPtr native_json = global::Android.Runtime.JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				// A static call on the Java class; only the argument array is passed.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_json);
			}
		}

		[Register ("fromLngLats", "(Ljava/util/List;)Lcom/mapbox/geojson/LineString;", "")]
		public static unsafe global::Com.Mapbox.Geojson.LineString FromLngLats (IList<global::Com.Mapbox.Geojson.Point> points)
		{
			const string __id = "fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/LineString;";
			// Builds a Java list local reference from the managed points.
			IntPtr native_points = global::Android.Runtime.JavaList<global::Com.Mapbox.Geojson.Point>.ToLocalJniHandle (points);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_points);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.LineString> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_points);
				// Frees the Java list and keeps the managed list alive until the call has
				// returned.
				global::System.GC.KeepAlive (points);
			}
		}

		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// The Java side builds the GeoJSON text and the local reference is taken over.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Returns the GeoJSON type name as the Java object reports it.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
	}
}
