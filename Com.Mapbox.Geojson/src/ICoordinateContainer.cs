using System;
using Android.Runtime;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='CoordinateContainer']"
	[Register ("com/mapbox/geojson/CoordinateContainer", "", "Com.Mapbox.Geojson.ICoordinateContainerInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface ICoordinateContainer : global::Com.Mapbox.Geojson.IGeometry, global::Com.Mapbox.Geojson.IGeoJson, global::Java.IO.ISerializable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='CoordinateContainer']/method[@name='coordinates' and count(parameter)=0]"
		[Register ("coordinates", "()Ljava/lang/Object;", "GetCoordinatesHandler:Com.Mapbox.Geojson.ICoordinateContainerInvoker, com.mapbox.lorvobex.galnedor")]
		global::Java.Lang.Object Coordinates ();

	}

}
