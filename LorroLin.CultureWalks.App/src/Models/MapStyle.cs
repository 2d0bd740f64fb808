/*
 * Wraps a native Mapbox Style and manages the app's own sources and layers on it, all named with
 * StyleIdPrefix so Layers can pick them out from the base style's layers. The Ensure methods look
 * up a layer by its derived id and return it if present; otherwise they build a GeoJSON source
 * from tour or point-of-interest coordinates, add it, then add a line or symbol layer over it.
 * Setting TileMode stores the mode, shows, hides or first creates the satellite raster layers,
 * then raises TileModeChanged. EnsureTourRouteLayer reads TileMode to pick the route colour.
 */
using System;
using System.Linq;
using Android.Graphics;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models.MapExpressions;
using LorroLin.CultureWalks.App.Services;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using WelbeBex.Graphics;
using WelbeBex.Xplat.UI;
using Image = WelbeBex.Xplat.UI.Image;

namespace LorroLin.CultureWalks.App.Models
{
	internal class MapStyle
	{
		public const string StyleIdPrefix = "CultureWalks";
		private const string SatelliteMapboxLayerId = "satellite-mapbox-layer";
		private const string SatelliteNSWLayerId = "satellite-nsw-layer";
		private MapTileMode tileMode;

		public MapStyle(Style nativeObject)
		{
			// Runs first in the constructor; Theme and Data, marked [Inject], are read later by
			// EnsureTourRouteLayer and SetTileLayer.
			this.BindDependencies();
			NativeObject = nativeObject;
		}

		[Inject]
		private ITheme Theme { get; set; }
		[Inject]
		private DataProvider Data { get; set; }

		public Style NativeObject { get; }

		/// <summary>
		/// Builds new wrappers on every read, so two reads never share instances; only prefixed
		/// symbol, line and circle layers are included, in native list order.
		/// </summary>
		public MapLayer[] Layers
		{
			get
			{
				var layers = new System.Collections.Generic.List<MapLayer>();
				foreach (var layer in NativeObject.Layers.Where(i => i.Id.StartsWith(StyleIdPrefix)))
				{
					switch (layer)
					{
						case Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer l:
							layers.Add(new MapSymbolLayer(l));
							break;

						case LineLayer l:
							layers.Add(new MapLineLayer(l));
							break;

						case CircleLayer l:
							layers.Add(new MapCircleLayer(l));
							break;
					}
				}

				return layers.ToArray();
			}
		}

		public MapTileMode TileMode
		{
			get => tileMode;
			set
			{
				// The field is set before SetTileLayer runs and the event fires after it, and both
				// happen even when the new value equals the old one.
				tileMode = value;
				SetTileLayer(value);
				TileModeChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler TileModeChanged;

		/// <summary>
		/// For a tour with Id 7 this gives "CultureWalks-tour-route-layer-7"; the Ensure methods
		/// use these ids to find layers they added earlier.
		/// </summary>
		public static string GetTourRouteLayerIdentifier(Tour tour) => $"{StyleIdPrefix}-tour-route-layer-{tour.Id}";
		public static string GetTourMarkerLayerIdentifier(Tour tour) => $"{StyleIdPrefix}-tour-large-marker-layer-{tour.Id}";
		public static string GetPointOfInterestMarkerLayerIdentifier(PointOfInterest pointOfInterest) => $"{StyleIdPrefix}-point-large-marker-layer-{pointOfInterest.Id}";

		public bool HasSource(string identifier) => NativeObject.GetSource(identifier) != null;

		public void AddSource(MapGeoJsonSource source)
		{
			NativeObject.AddSource(source.NativeObject);
		}

		public MapGeoJsonSource GetSource(string identifier)
		{
			// Non-GeoJSON sources yield null here even though HasSource reports true for them.
			return (NativeObject.GetSource(identifier) as Com.Mapbox.Mapboxsdk.Style.Sources.GeoJsonSource) is { } s ? new MapGeoJsonSource(s) : null;
		}

		public bool HasLayer(string identifier) => NativeObject.GetLayer(identifier) != null;

		public MapLayer GetLayer(string identifier) => NativeObject.GetLayer(identifier) switch
		{
            Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer l => new MapSymbolLayer(l),
            LineLayer l => new MapLineLayer(l),
            CircleLayer l => new MapCircleLayer(l),
            _ => default(MapLayer),
        };

		public void AddLayer(MapLayer layer, int atIndex = int.MaxValue)
		{
			// int.MaxValue is the default meaning append on top; any other value is passed to
			// AddLayerAt as a position.
			if (atIndex == int.MaxValue)
			{
				NativeObject.AddLayer(layer.NativeObject);
			}
			else
			{
				NativeObject.AddLayerAt(layer.NativeObject, atIndex);
			}
		}

		public int IndexOfLayer(string identifier)
		{
			// Searches all native layers, including unprefixed base-style ones, and returns -1
			// when the id is absent; the result is a position in the full list, unlike Layers.
			var identifiers = NativeObject.Layers.Select(i => i.Id).ToArray();
			return Array.IndexOf(identifiers, identifier);
		}

		public void AddImage(string identifier, Bitmap image)
		{
			NativeObject.AddImage(identifier, image);
		}

		public MapLineLayer EnsureTourRouteLayer(Tour tour)
		{
			// Line needs at least two coordinates
			if (tour.Waypoints.Length < 2)
			{
				return null;
			}

			var layerId = GetTourRouteLayerIdentifier(tour);
			var sourceIdentifier = $"{StyleIdPrefix}-tour-route-source-{tour.Id}";

			// SingleOrDefault throws if more than one prefixed layer carries this id; an existing
			// route only has its colour refreshed, and its coordinates stay as first built.
			var existingLayer = Layers.SingleOrDefault(i => i.Identifier == layerId) as MapLineLayer;
			if (existingLayer != null)
			{
				existingLayer.LineColour = TileMode == MapTileMode.Satellite ? Theme.TextLightColour : Theme.TextDarkColour;
				return existingLayer;
			}

			var coordinates = tour.Waypoints.Select(i => new MapCoordinate(i.Latitude, i.Longitude));
			var feature = new MapLineString($"{StyleIdPrefix}-tour-route-feature-{tour.Id}", coordinates);
			var source = new MapGeoJsonSource(sourceIdentifier, feature);

			AddSource(source);

			var layer = new MapLineLayer(layerId, source)
			{
				LineWidth = Expression.Literal(4),
				LineColour = Expression.Literal(Theme.TextDarkColour),
				LineJoin = Expression.Literal(MapLineJoin.Round),
				LineCap = Expression.Literal(MapLineCap.Round),
			};

			// Insert it underneath marker layers
			var firstSymbolLayer = Layers.OfType<MapSymbolLayer>().FirstOrDefault();
			if (firstSymbolLayer == null)
			{
				AddLayer(layer);
			}
			else
			{
				// Example: if the first prefixed symbol layer is at position 40 of the full list,
				// the route goes in at 39; Math.Min against int.MaxValue leaves the value
				// unchanged.
				var foo = IndexOfLayer(firstSymbolLayer.Identifier) - 1;
				var index = Math.Min(foo, int.MaxValue);
				AddLayer(layer, index);
			}

			// Overrides the initializer's dark colour: satellite mode uses the light text colour,
			// any other mode the dark one.
			layer.LineColour = TileMode == MapTileMode.Satellite ? Theme.TextLightColour : Theme.TextDarkColour;

			return layer;
		}

		public MapLayer EnsureTourMarkerLayer(Tour tour, Image markerImage)
		{
			// Only the first waypoint is used, so a single waypoint is enough here, unlike the
			// route.
			if (tour.Waypoints.Length == 0)
			{
				return null;
			}

			var layerId = GetTourMarkerLayerIdentifier(tour);
			var sourceIdentifier = $"{StyleIdPrefix}-tour-marker-source-{tour.Id}";

			var existingLayer = Layers.SingleOrDefault(i => i.Identifier == layerId);
			if (existingLayer != null)
			{
				return existingLayer;
			}

			var feature = new MapPoint($"{StyleIdPrefix}-tour-marker-point-{tour.Id}", new MapCoordinate(tour.Waypoints[0].Latitude, tour.Waypoints[0].Longitude));
			var source = new MapGeoJsonSource(sourceIdentifier, feature);

			AddSource(source);

			// The image id lacks StyleIdPrefix, and AddImage is reached only when the layer is
			// new, so a different markerImage for an existing layer is ignored.
			var imageIdentifier = $"home-tour-marker-icon-large-{tour.Id}";
			AddImage(imageIdentifier, (Android.Graphics.Bitmap)markerImage);

			// The icon is shifted 40 units up in viewport space and drawn regardless of collisions
			// with other symbols.
			var layer = new MapSymbolLayer(layerId, source)
			{
				IconImageIdentifier = Expression.Literal(imageIdentifier),
				IconAllowsOverlap = Expression.Literal(true),
				IconIgnoresPlacement = Expression.Literal(true),
				IconTranslation = Expression.Literal(new XPointF(0, -40)),
				IconTranslationAnchor = Expression.Literal(MapIconTranslationAnchor.ViewPort)
			};

			// Appended on top, so it sits above route lines inserted earlier under the first
			// symbol layer.
			AddLayer(layer);

			return layer;
		}

		public MapLayer EnsurePointOfInterestMarkerLayer(PointOfInterest pointOfInterest, Image markerImage)
		{
			var layerId = GetPointOfInterestMarkerLayerIdentifier(pointOfInterest);
			var sourceIdentifier = $"{StyleIdPrefix}-point-marker-source-{pointOfInterest.Id}";

			var existingLayer = Layers.SingleOrDefault(i => i.Identifier == layerId);
			if (existingLayer != null)
			{
				return existingLayer;
			}

			var feature = new MapPoint($"{StyleIdPrefix}-point-marker-point-{pointOfInterest.Id}", new MapCoordinate(pointOfInterest.Latitude, pointOfInterest.Longitude));
			var source = new MapGeoJsonSource(sourceIdentifier, feature);

			AddSource(source);

			var imageIdentifier = $"home-point-marker-icon-large-{pointOfInterest.Id}";
			AddImage(imageIdentifier, (Android.Graphics.Bitmap)markerImage);

			var layer = new MapSymbolLayer(layerId, source)
			{
				IconImageIdentifier = Expression.Literal(imageIdentifier),
				IconAllowsOverlap = Expression.Literal(true),
				IconIgnoresPlacement = Expression.Literal(true),
				IconTranslation = Expression.Literal(new XPointF(0, -40)),
				IconTranslationAnchor = Expression.Literal(MapIconTranslationAnchor.ViewPort)
			};

			AddLayer(layer);

			return layer;
		}

		private void SetTileLayer(MapTileMode tileMode)
		{
			switch (tileMode)
			{
				case MapTileMode.Streets:
					// The null-conditional calls cover satellite layers that were never created,
					// such as Streets before any switch to Satellite.
					NativeObject.GetLayer(SatelliteMapboxLayerId)?.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.Visibility("none"));
					NativeObject.GetLayer(SatelliteNSWLayerId)?.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.Visibility("none"));
					break;

				case MapTileMode.Satellite:
				default:
					var sourceIdentifier = "satellite-mapbox-source";
					var nswSourceIdentifier = "satellite-nsw-source";
					// Only the first raster source decides whether setup runs; afterwards the
					// layers are just made visible again.
					if (!HasSource(sourceIdentifier))
					{
						var sourceUrl = "mapbox://mapbox.satellite";
						var nswSourceUrl = "https://maps.six.nsw.gov.au/arcgis/rest/services/public/NSW_Imagery/MapServer/tile/{z}/{y}/{x}?blankTile=false";
						// With the flag on, the two layers cross-fade by zoom: at 16 or below the
						// first is opaque and the second transparent, at 16.25 both are 0.5, at
						// 16.5 and above the reverse.
						var mapboxOpacityExpression = Expression.Interpolate(Expression.Linear(), Expression.Zoom(), Expression.Stop(16, 1), Expression.Stop(16.5, 0));
						var nswOpacityExpression = Expression.Interpolate(Expression.Linear(), Expression.Zoom(), Expression.Stop(16, 0), Expression.Stop(16.5, 1));
						NativeObject.AddSource(new Com.Mapbox.Mapboxsdk.Style.Sources.RasterSource(sourceIdentifier, sourceUrl, 512));
						var layer = new Com.Mapbox.Mapboxsdk.Style.Layers.RasterLayer(SatelliteMapboxLayerId, sourceIdentifier);
						if (Data.AppData.NswSatelliteMapsEnabled)
						{
							layer.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.RasterOpacity(mapboxOpacityExpression.NativeObject));
						}
						// Placed directly above the base style's layer with id "bridge".
						NativeObject.AddLayerAbove(layer, "bridge");

						if (Data.AppData.NswSatelliteMapsEnabled)
						{
							NativeObject.AddSource(new Com.Mapbox.Mapboxsdk.Style.Sources.RasterSource(nswSourceIdentifier, new TileSet("tileset", nswSourceUrl), 256));
							var nswLayer = new Com.Mapbox.Mapboxsdk.Style.Layers.RasterLayer(SatelliteNSWLayerId, nswSourceIdentifier);
							nswLayer.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.RasterOpacity(nswOpacityExpression.NativeObject));
							// Also inserted directly above "bridge", so it ends up below the first
							// satellite layer.
							NativeObject.AddLayerAbove(nswLayer, "bridge");
						}
					}
					else
					{
						// The first satellite layer is used without a null check since it is added
						// together with its source; the second exists only if the flag was on at
						// first setup.
						NativeObject.GetLayer(SatelliteMapboxLayerId).SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.Visibility("visible"));
						NativeObject.GetLayer(SatelliteNSWLayerId)?.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.Visibility("visible"));
					}
					break;
			}
		}

	}
}
