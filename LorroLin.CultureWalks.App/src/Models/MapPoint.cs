/*
 * Wraps one map coordinate as a GeoJSON Point and as a Feature with the given id, built through
 * the same JSON round trip as the other geometry types. Coordinate reads the position back from
 * the Point.
 */
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LorroLin.CultureWalks.App.Models
{
	internal class MapPoint : MapFeature
	{
		public MapPoint(string identifier,
                        MapCoordinate coordinate)
		{
			// FromLngLat takes longitude first, so latitude 51.5 and longitude -0.1 become the
			// GeoJSON position [-0.1, 51.5].
			NativeObject = Com.Mapbox.Geojson.Point.FromLngLat(coordinate.Longitude, coordinate.Latitude);

            using var jsonDocument = System.Text.Json.JsonDocument.Parse(NativeObject.ToJson());

            var jsonFeature = new System.Text.Json.Nodes.JsonObject
			{
				["type"] = "Feature",
                ["id"] = identifier,
				["geometry"] = System.Text.Json.Nodes.JsonObject.Create(jsonDocument.RootElement)
			};

			base.NativeObject = Com.Mapbox.Geojson.Feature.FromJson(jsonFeature.ToString());
        }

        /// <summary>
        /// Wraps an existing Point. This constructor does not set base.NativeObject.
        /// </summary>
        public MapPoint(Com.Mapbox.Geojson.Point nativeObject)
        {
            NativeObject = nativeObject;
        }

		public new Com.Mapbox.Geojson.Point NativeObject { get; set; }

        public MapCoordinate Coordinate
        {
            // Passes latitude first, then longitude, which is the reverse of the FromLngLat order
            // above.
            get => new MapCoordinate(NativeObject.Latitude(), NativeObject.Longitude());
        }
    }
}
