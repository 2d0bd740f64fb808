/*
 * Builds a GeoJSON multi-point from map coordinates and keeps it as the raw MultiPoint and as a
 * Feature with the given id. The Feature is produced by nesting the geometry's JSON inside a
 * Feature JSON object and parsing the result.
 */
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.Widget;
using Com.Mapbox.Geojson;

namespace LorroLin.CultureWalks.App.Models
{
	internal class MapMultiPoint : MapFeature
	{
		public MapMultiPoint(string identifier,
                             System.Collections.Generic.IEnumerable<MapCoordinate> coordinates)
		{
			NativeObject = Com.Mapbox.Geojson.MultiPoint.FromLngLats(coordinates.Select(i => Com.Mapbox.Geojson.Point.FromLngLat(i.Longitude, i.Latitude)).ToArray());

            // The geometry's JSON is parsed so that its root element can become the "geometry"
            // member of the Feature object below.
            using var jsonDocument = System.Text.Json.JsonDocument.Parse(NativeObject.ToJson());

            var jsonFeature = new System.Text.Json.Nodes.JsonObject
			{
				["type"] = "Feature",
                ["id"] = identifier,
				["geometry"] = System.Text.Json.Nodes.JsonObject.Create(jsonDocument.RootElement)
			};

			base.NativeObject = Feature.FromJson(jsonFeature.ToString());
        }

        /// <summary>
        /// Wraps an existing MultiPoint without building a Feature for base.NativeObject.
        /// </summary>
        public MapMultiPoint(Com.Mapbox.Geojson.MultiPoint nativeObject)
        {
            NativeObject = nativeObject;
        }

		/// <summary>
		/// This property holds the geometry, while base.NativeObject holds the Feature.
		/// </summary>
		public new Com.Mapbox.Geojson.MultiPoint NativeObject { get; set; }
	}
}
