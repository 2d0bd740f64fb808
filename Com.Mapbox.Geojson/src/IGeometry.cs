/*
 * Declares the managed view of Java GeoJSON geometries as a marker interface that joins the
 * GeoJSON members with Java serialization. The invoker class wraps any Java object that implements
 * that interface when no more specific managed type applies. It answers bbox, toJson and type by
 * calling the Java object's own implementation through the interface's member table.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='Geometry']"
	[Register ("com/mapbox/geojson/Geometry", "", "Com.Mapbox.Geojson.IGeometryInvoker")]
	public interface IGeometry : global::Com.Mapbox.Geojson.IGeoJson, global::Java.IO.ISerializable {
	}

	/// <summary>
	/// Wraps a Java geometry of any class; its GeoJSON members are answered by the Java object.
	/// </summary>
	[global::Android.Runtime.Register ("com/mapbox/geojson/Geometry", DoNotGenerateAcw=true)]
	internal sealed class IGeometryInvoker : global::Java.Lang.Object, IGeometry {

		/// <summary>
		/// Keyed by the interface name, so each lookup resolves the interface's methods and not
		/// those of a concrete class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Geometry", typeof (IGeometryInvoker));

		public IGeometryInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox? Bbox ()
		{
			// This is a virtual call, so the Java object's own class supplies the result. No
			// arguments are passed.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("bbox.()Lcom/mapbox/geojson/BoundingBox;", this, null);
			// The wrapper takes over the returned local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string? ToJson ()
		{
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("toJson.()Ljava/lang/String;", this, null);
			// GetString turns the Java string into a .NET string and takes over the local
			// reference.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string? Type ()
		{
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("type.()Ljava/lang/String;", this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}
	}
}
