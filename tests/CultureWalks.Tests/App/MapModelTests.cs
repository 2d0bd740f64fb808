/*
 * Exercises the app's map wrapper types against the live map of the started app. It covers the
 * home screen's walk-marker layer, a GeoJSON point source drawn by a filtered circle layer, camera
 * conversion and fitting to bounds, and the switch between satellite and streets tiles. Each test
 * first waits for the home screen, then runs its native style, camera and projection calls inside
 * Device.RunOnMain. All tests share one map and one data set, read from the running Application
 * instance, and the Device collection keeps xUnit from running them in parallel.
 */
using System.Linq;
using Android.App;
using Com.Mapbox.Mapboxsdk.Camera;
using Com.Mapbox.Mapboxsdk.Geometry;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Models.MapExpressions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using AppMapView = LorroLin.CultureWalks.App.Views.MapView;

namespace CultureWalks.Tests.App
{
    /// <summary>
    /// The app's map models on the started app's map.
    /// </summary>
    [Collection("Device")]
    public class MapModelTests
    {
        /// <summary>
        /// Read from the Application instance on every access rather than cached, so it is
        /// whichever map view the app holds at that moment.
        /// </summary>
        static AppMapView MapView => LorroLin.CultureWalks.App.Application.Instance.MapView;

        /// <summary>
        /// GetRequiredService throws if no DataProvider is registered, which fails the test before
        /// any map check.
        /// </summary>
        static AppData Data => LorroLin.CultureWalks.App.Application.Instance.Services.GetRequiredService<LorroLin.CultureWalks.App.Services.DataProvider>().AppData;

        [Fact]
        public void HomeMapMarksEachWalkAtItsStartWithItsOwnIconAndTheLayerCanBeHidden()
        {
            const string layerId = "CultureWalks-home-tours-small-marker-layer";
            // The marker layer only has to exist after home shows, so the test waits for it
            // instead of asserting at once.
            AppLaunchTests.WaitForHome();
            Assert.True(Device.WaitUntil(() => MapView.Style.HasLayer(layerId)));

            Device.RunOnMain(() =>
            {
                // Each layer the style wrapper lists must carry the app prefix; base-map layers
                // such as "bridge" show up only in the native layer list.
                Assert.All(MapView.Style.Layers, l => Assert.StartsWith(MapStyle.StyleIdPrefix, l.Identifier));
                // Walks with a single waypoint are skipped, so only walks with two or more
                // waypoints need a marker.
                foreach (var tour in Data.Tours.Where(t => t.Waypoints.Length > 1))
                {
                    // The icon name ends in the walk id, so walk 3 needs an image named
                    // "home-tour-marker-icon-3".
                    Assert.NotNull(MapView.Style.NativeObject.GetImage("home-tour-marker-icon-" + tour.Id));
                    // Centring on the first waypoint at zoom 18 puts that walk's marker at a known
                    // screen point, which the next line projects.
                    MapView.Map.CameraPosition = new MapCamera { CenterCoordinate = new MapCoordinate(tour.Waypoints[0].Latitude, tour.Waypoints[0].Longitude), ZoomLevel = 18 };
                    var centre = MapView.Map.Projection.ToScreenLocation(new LatLng(tour.Waypoints[0].Latitude, tour.Waypoints[0].Longitude));
                    // The query is limited to the marker layer, so features from other layers at
                    // the same pixel are ignored.
                    var features = MapView.Map.QueryRenderedFeatures(centre, layerId).Select(MapFeature.FromNativeObject).ToList();
                    Assert.Contains(features, f => f.GetProperty<int>("TourId") == tour.Id);
                }

                // Hiding is read back through a new lookup, and the layer is then shown again so
                // later tests still see the home markers.
                var layer = MapView.Style.GetLayer(layerId);
                layer.Visible = false;
                Assert.False(MapView.Style.GetLayer(layerId).Visible);
                layer.Visible = true;
            });
        }

        [Fact]
        public void PointSourceIsFoundUnderItsPointWithItsPropertiesWhileTheFilterKeepsIt()
        {
            AppLaunchTests.WaitForHome();
            Device.RunOnMain(() =>
            {
                // The point's id and its Ordinal of 7 are what the queries and filters below match
                // on.
                var point = new MapPoint("CultureWalks-test-point", new MapCoordinate(-33.8650, 151.2090));
                point.AddProperty("Ordinal", 7);
                var source = new MapGeoJsonSource("CultureWalks-test-source", point);
                // The source is added before the circle layer that draws it.
                MapView.Style.AddSource(source);
                var layer = new MapCircleLayer("CultureWalks-test-layer", source);
                MapView.Style.AddLayer(layer);
                // The camera does not move in this test, so this pixel stays over the point for
                // every query below.
                var screenPoint = MapView.Map.Projection.ToScreenLocation(new LatLng(-33.8650, 151.2090));

                layer.SetFilter(Expression.Eq(Expression.Get("Ordinal"), 7));
                // The equality filter serialises to the style-spec array form, with the get
                // expression nested as its first operand.
                Assert.Equal("[\"==\",[\"get\",\"Ordinal\"],7]", layer.NativeObject.Filter.ToString());
                // Single requires exactly one rendered feature with this id under the pixel while
                // the filter matches Ordinal 7.
                var feature = MapFeature.FromNativeObject(MapView.Map.QueryRenderedFeatures(screenPoint).Single(f => f.Id() == "CultureWalks-test-point"));
                Assert.Equal(-33.8650, Assert.IsType<MapPoint>(feature).Coordinate.Latitude, 6);
                Assert.Equal(7, feature.GetProperty<int>("Ordinal"));

                // With a not-equal filter the point's 7 no longer matches, so nothing with its id
                // is rendered there.
                layer.SetFilter(Expression.Neq(Expression.Get("Ordinal"), 7));
                Assert.DoesNotContain(MapView.Map.QueryRenderedFeatures(screenPoint), f => f.Id() == "CultureWalks-test-point");
                // The layer is hidden rather than removed, so its source and layer stay in the
                // shared style.
                layer.Visible = false;
            });
        }

        [Fact]
        public void CameraRoundTripsAndFitsBoundsInsideTheMap()
        {
            AppLaunchTests.WaitForHome();
            var camera = new MapCamera { CenterCoordinate = new MapCoordinate(-33.86, 151.21), ZoomLevel = 14.5, Heading = 30, Pitch = 20 };
            // Casting to the native CameraPosition and back must keep all five values unchanged.
            var back = (MapCamera)(CameraPosition)camera;
            Assert.Equal((-33.86, 151.21, 14.5, 30.0, 20.0), (back.CenterCoordinate.Latitude, back.CenterCoordinate.Longitude, back.ZoomLevel, back.Heading, back.Pitch));

            // The corners span latitudes -33.8592 to -33.8700, so the fitted centre must come out
            // at their midpoint, -33.8646, to four decimals.
            var corners = new[] { new MapCoordinate(-33.8592, 151.2062), new MapCoordinate(-33.8700, 151.2110) };
            Device.RunOnMain(() =>
            {
                var fitted = MapCamera.FromBounds(MapView, new MapCoordinateBounds(corners), 20);
                Assert.Equal(-33.8646, fitted.CenterCoordinate.Latitude, 4);
                MapView.Map.CameraPosition = fitted;
                foreach (var corner in corners)
                {
                    // Each corner, once projected, must fall inside the view's pixel width and
                    // height.
                    var p = MapView.Map.Projection.ToScreenLocation(corner);
                    Assert.InRange(p.X, 0, MapView.Width);
                    Assert.InRange(p.Y, 0, MapView.Height);
                }
            });
        }

        [Fact]
        public void SatelliteModeAddsImageryAboveTheBridgesAndStreetsModeHidesIt()
        {
            AppLaunchTests.WaitForHome();
            Device.RunOnMain(() =>
            {
                var style = MapView.Style;
                // Switching to satellite is expected to insert the imagery layer into the native
                // style.
                style.TileMode = MapTileMode.Satellite;
                var ids = style.NativeObject.Layers.Select(l => l.Id).ToList();
                // The imagery layer sits directly above "bridge": if "bridge" has index 40, the
                // satellite layer must have index 41.
                Assert.Equal(ids.IndexOf("bridge") + 1, ids.IndexOf("satellite-mapbox-layer"));
                Assert.Equal("visible", style.NativeObject.GetLayer("satellite-mapbox-layer").Visibility.Value.ToString());

                // Streets mode keeps the imagery layer in the style and only sets its visibility
                // to "none", which is why the lookup by id still succeeds.
                style.TileMode = MapTileMode.Streets;
                Assert.Equal("none", style.NativeObject.GetLayer("satellite-mapbox-layer").Visibility.Value.ToString());
            });
        }
    }
}
