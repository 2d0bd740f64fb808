using System;
using Android.Runtime;

namespace Com.Mapbox.Geojson {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='GeoJson']"
	[Register ("com/mapbox/geojson/GeoJson", "", "Com.Mapbox.Geojson.IGeoJsonInvoker")]
	public interface IGeoJson : global::Java.IO.ISerializable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='GeoJson']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "GetBboxHandler:Com.Mapbox.Geojson.IGeoJsonInvoker, com.mapbox.lorvobex.galnedor")]
		global::Com.Mapbox.Geojson.BoundingBox? Bbox ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='GeoJson']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "GetToJsonHandler:Com.Mapbox.Geojson.IGeoJsonInvoker, com.mapbox.lorvobex.galnedor")]
		string? ToJson ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/interface[@name='GeoJson']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "GetTypeHandler:Com.Mapbox.Geojson.IGeoJsonInvoker, com.mapbox.lorvobex.galnedor")]
		string? Type ();

	}

}
