/*
 * Builds a GeoJSON line from map coordinates and keeps it both as the raw LineString and as an
 * identified Feature. The Feature is made by serialising the geometry to JSON, nesting it under a
 * Feature object with the given id, and parsing that JSON back.
 */
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.Widget;
using Com.Mapbox.Geojson;

namespace LorroLin.CultureWalks.App.Models
{
	internal class MapLineString : MapFeature
	{
		public MapLineString(string identifier,
                             System.Collections.Generic.IEnumerable<MapCoordinate> coordinates)
		{
			// Points keep the order in which the coordinates are enumerated, and each is given
			// longitude first.
			NativeObject = Com.Mapbox.Geojson.LineString.FromLngLats(coordinates.Select(i => Com.Mapbox.Geojson.Point.FromLngLat(i.Longitude, i.Latitude)).ToArray());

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
        /// Wraps an existing LineString. This constructor builds no Feature for base.NativeObject.
        /// </summary>
        public MapLineString(Com.Mapbox.Geojson.LineString nativeObject)
        {
            NativeObject = nativeObject;
        }

		/// <summary>
		/// Hides the base NativeObject: this property holds the LineString geometry, while
		/// base.NativeObject holds the Feature.
		/// </summary>
		public new Com.Mapbox.Geojson.LineString NativeObject { get; set; }
	}
}
