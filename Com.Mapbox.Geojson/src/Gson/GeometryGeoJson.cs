/*
 * Wraps a Java class whose static fromJson turns a JSON string into a Java Geometry, returned here
 * through the IGeometry interface. The .NET string is copied into a temporary Java string, which
 * is freed after the call.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson.Gson {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeometryGeoJson']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/gson/GeometryGeoJson", DoNotGenerateAcw=true)]
	public class GeometryGeoJson : global::Java.Lang.Object {
		/// <summary>
		/// Static JNI member table that resolves fromJson and the constructor against this Java
		/// class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/gson/GeometryGeoJson", typeof (GeometryGeoJson));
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
		/// Wraps an existing Java reference, with ownership set by the transfer argument.
		/// </summary>
		protected GeometryGeoJson (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeometryGeoJson']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/Geometry;", "")]
		public static unsafe global::Com.Mapbox.Geojson.IGeometry? FromJson (string? json)
		{
			// Copies the .NET string into a new Java string through a local reference, which the
			// finally block deletes whether or not the call throws.
			IntPtr native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				// A static call, so the argument array is passed with no receiver.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Geometry;", __args);
				// The result is exposed only as IGeometry, so GetObject supplies a wrapper that
				// implements that interface.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry?>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.mapbox.geojson.gson']/class[@name='GeometryGeoJson']/constructor[@name='GeometryGeoJson' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe GeometryGeoJson () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creating a Java object when this peer already wraps one.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}
