using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Mapbox.Geojson.Shifter {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.mapbox.geojson.shifter']/interface[@name='CoordinateShifter']"
	[Register ("com/mapbox/geojson/shifter/CoordinateShifter", "", "Com.Mapbox.Geojson.Shifter.ICoordinateShifterInvoker")]
	public interface ICoordinateShifter : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.shifter']/interface[@name='CoordinateShifter']/method[@name='shiftLonLat' and count(parameter)=2 and parameter[1][@type='double'] and parameter[2][@type='double']]"
		[Register ("shiftLonLat", "(DD)Ljava/util/List;", "GetShiftLonLat_DDHandler:Com.Mapbox.Geojson.Shifter.ICoordinateShifterInvoker, com.mapbox.lorvobex.galnedor")]
		global::System.Collections.Generic.IList<global::Java.Lang.Double>? ShiftLonLat (double p0, double p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.shifter']/interface[@name='CoordinateShifter']/method[@name='shiftLonLatAlt' and count(parameter)=3 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double']]"
		[Register ("shiftLonLatAlt", "(DDD)Ljava/util/List;", "GetShiftLonLatAlt_DDDHandler:Com.Mapbox.Geojson.Shifter.ICoordinateShifterInvoker, com.mapbox.lorvobex.galnedor")]
		global::System.Collections.Generic.IList<global::Java.Lang.Double>? ShiftLonLatAlt (double p0, double p1, double p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.shifter']/interface[@name='CoordinateShifter']/method[@name='unshiftPoint' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Point']]"
		[Register ("unshiftPoint", "(Lcom/mapbox/geojson/Point;)Ljava/util/List;", "GetUnshiftPoint_Lcom_mapbox_geojson_Point_Handler:Com.Mapbox.Geojson.Shifter.ICoordinateShifterInvoker, com.mapbox.lorvobex.galnedor")]
		global::System.Collections.Generic.IList<global::Java.Lang.Double>? UnshiftPoint (global::Com.Mapbox.Geojson.Point? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson.shifter']/interface[@name='CoordinateShifter']/method[@name='unshiftPoint' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;java.lang.Double&gt;']]"
		[Register ("unshiftPoint", "(Ljava/util/List;)Ljava/util/List;", "GetUnshiftPoint_Ljava_util_List_Handler:Com.Mapbox.Geojson.Shifter.ICoordinateShifterInvoker, com.mapbox.lorvobex.galnedor")]
		global::System.Collections.Generic.IList<global::Java.Lang.Double>? UnshiftPoint (global::System.Collections.Generic.IList<global::Java.Lang.Double>? p0);

	}
}
