/*
 * Presents a walking tour on the application's shared map, with a draggable pager of
 * point-of-interest cards and a linear overview strip along the bottom. On load, the tour's stops
 * are sorted by ordinal and resolved against app data. The pager and overview are then wired
 * together: a page change recentres the camera and highlights that stop's large marker, pager
 * scrolling scrolls the overview, and moving or resizing the pager resets the map's content
 * insets. On appearing, the camera fits the route and stops, and after a delay the route, a
 * numbered-marker source, its layers and name labels are added to the map style, which keeps them
 * between visits. Map and overview taps scroll the pager, and tile-mode changes recolour the
 * route.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Icons;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Views;

using WelbeBex.Graphics;
using WelbeBex.Xplat;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

using AndroidGraphics = Android.Graphics;
using AndroidViews = Android.Views;
using AndroidFramework = Android.Widget;
using AndroidViews2 = Android.Views;

namespace LorroLin.CultureWalks.App.Controllers
{
    class TourController : ViewController
    {
        /// <summary>
        /// Adds three children to the FrameLayout in this order: a cream strip at the bottom, the
        /// full-size pager, then the overview at the bottom. Later children draw on top, so the
        /// overview covers the pager's lower part. The strip and the overview are both the bottom
        /// safe area plus 70 dp tall. PagerView and LinearOverview must already exist from
        /// OnViewLoadedShared.
        /// </summary>
        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            var viewBackground = new AndroidViews.View(Activity);
            viewBackground.SetBackgroundColor((AndroidGraphics.Color)Colour.FromString("#FAF5EC"));
            ((AndroidFramework.FrameLayout)View).AddView(viewBackground, AndroidViews.ViewGroup.LayoutParams.MatchParent, DroidExtensions.dp(Environment.WindowSafeAreaInsets.Bottom + 70), (config) => config.Gravity = AndroidViews.GravityFlags.Bottom);

            PagerView.AsNative<AndroidViews.View>((v) => ((AndroidFramework.FrameLayout)View).AddView(v, AndroidViews2.ViewGroup.LayoutParams.MatchParent, AndroidViews2.ViewGroup.LayoutParams.MatchParent));
            LinearOverview.AsNative<AndroidViews.View>((v) => ((AndroidFramework.FrameLayout)View).AddView(v, AndroidViews2.ViewGroup.LayoutParams.MatchParent, DroidExtensions.dp(Environment.WindowSafeAreaInsets.Bottom + 70), (config) => config.Gravity = AndroidViews.GravityFlags.Bottom));

            // After 0.05 s the pager's drag limits are set from the screen height. For example,
            // with a screen height of 800 and a bottom inset of 20: MinimumTop 200, MaximumTop 800
            // − 130 = 670, CurrentTop 480.
            Async.DoAfter(0.05, () =>
            {
                PagerView.MinimumTop = (int)(Environment.ScreenHeight * 0.25);
                PagerView.MaximumTop = (int)(Environment.ScreenHeight - (Environment.WindowSafeAreaInsets.Bottom + 70 + 40));
                PagerView.CurrentTop = (int)(Environment.ScreenHeight * 0.60);
            });
        }

        /// <summary>
        /// Starts as an empty array, so it is never null before OnViewLoadedShared fills it.
        /// </summary>
        private PointOfInterest[] PointsOfInterest { get; set; } = Array.Empty<PointOfInterest>();

        /// <summary>
        /// pointOfInterestStartIndex picks the first card shown and the first highlighted stop; the
        /// tour type is looked up here for marker and label colours.
        /// </summary>
        public TourController(Tour tour, int pointOfInterestStartIndex)
        {
            Tour = tour;
            TourType = Data.GetTourType(tour.TypeId);
            PointOfInterestStartIndex = pointOfInterestStartIndex;
        }

        public override bool NavigationBarIsTranslucent => false;
        public override bool NavigationBarHasLightContent => false;
        public override Colour NavigationBarBackgroundColour => Colour.Transparent;
        public override bool MapViewEditor => true;
        /// <summary>
        /// These layers belong to the tour; they are shown again when the walk is revisited.
        /// </summary>
        public override string[] MapLayerIdentifiers => new string[] { MapStyle.GetTourRouteLayerIdentifier(Tour), PointsOrdinalSmallLayerId, PointsOrdinalLargeLayerId, PointsOrdinalLabelLayerId };

        private Tour Tour { get; }
        private TourType TourType { get; }
        private int PointOfInterestStartIndex { get; }

        private PointOfInterestPagerView PagerView { get; set; }
        private TourLinearOverview LinearOverview { get; set; }

        /// <summary>
        /// Every identifier includes Tour.Id, so each tour keeps its own source, images and layers
        /// in the shared style; for tour 7, this gives "CultureWalks-tour-7-points-source".
        /// </summary>
        private string PointsSourceId => $"CultureWalks-tour-{Tour.Id}-points-source";

        /// <summary>
        /// These are prefixes: the 1-based ordinal is appended, so the third stop's small image is
        /// this id followed by "3".
        /// </summary>
        private string PointsOrdinalSmallMarkerId => $"CultureWalks-tour-{Tour.Id}-points-ordinal-marker-small";
        private string PointsOrdinalLargeMarkerId => $"CultureWalks-tour-{Tour.Id}-points-ordinal-marker-large";

        private string PointsOrdinalSmallLayerId => $"CultureWalks-tour-{Tour.Id}-points-ordinal-layer-small";
        private string PointsOrdinalLargeLayerId => $"CultureWalks-tour-{Tour.Id}-points-ordinal-layer-large";
        private string PointsOrdinalLabelLayerId => $"CultureWalks-tour-{Tour.Id}-points-label-layer";

        /// <summary>
        /// Single throws when a tour entry's PointOfInterestId matches no app point, or matches
        /// more than one.
        /// </summary>
        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            // Order the PoI based on ordinal in relation to the tour.
            PointsOfInterest = Tour.PointsOfInterest
                .OrderBy((i) => i.Ordinal)
                .Select((i) => Data.AppData.PointsOfInterest.Single((ii) => ii.Id == i.PointOfInterestId))
                .ToArray();

            PagerView = new PointOfInterestPagerView(this, PointsOfInterest, Tour);
            PagerView.PageChanged += OnPagerPageChanged;
            PagerView.Scrolled += OnPagerScrolled;
            PagerView.PositionChanged += OnPagerPositionChanged;
            PagerView.Resized += OnPagerResized;

            LinearOverview = new TourLinearOverview(Tour, Activity);
            LinearOverview.ItemActioned += OnOverviewItemActioned;

            // Index 0 is already the first page; other indexes are reached after 0.05 s without
            // animation.
            if (PointOfInterestStartIndex > 0)
            {
                Async.DoAfter(0.05, () => PagerView.ScrollToPage(PointOfInterestStartIndex, false));
            }
        }

        /// <summary>
        /// TileModeChanged is subscribed here and removed in OnViewDisappearedNative; the insets
        /// follow the pager's current top.
        /// </summary>
        public override void OnViewAppearingShared(bool animated)
        {
            base.OnViewAppearingShared(animated);

            SetMapContentInsets(false);

            Application.MapView.Style.TileModeChanged += OnTileModeChanged;
        }

        public override void OnViewAppearedShared(bool animated)
        {
            base.OnViewAppearedShared(animated);

            MapCoordinate[] waypoints = Tour.Waypoints
                .Select((i) => new MapCoordinate(i.Latitude, i.Longitude))
                .ToArray();
            MapCoordinate[] pointsOfInterest = PointsOfInterest
                .Select((i) => new MapCoordinate(i.Latitude, i.Longitude))
                .ToArray();
            // Waypoints and stops together define the bounds, so the whole route and every marker
            // fit within a padding of 30.
            List<MapCoordinate> coordinates = new List<MapCoordinate>();
            coordinates.AddRange(waypoints);
            coordinates.AddRange(pointsOfInterest);

            MapCoordinateBounds bounds = new MapCoordinateBounds(coordinates);
            MapCamera camera = MapCamera.FromBounds(Application.MapView, bounds, 30);
            Application.MapView.SetCamera(camera, true);
            // Unsubscribed in OnViewDisappearingShared, so taps reach this tour only while it is
            // on screen.
            Application.MapView.MapActioned += OnMapViewMapActioned;

            // The map binding starts 0.3 seconds later and its task is not awaited.
            Async.DoAfter(0.3, () => BindMapAsync());
            // A tour with no points of interest has no card to record. This always records the
            // first card, even when the pager starts at a later index.
            if (PointsOfInterest.Any())
                TrackPointOfInterestCardView(PointsOfInterest.First());
        }

        public override void OnViewDisappearingShared(bool animated)
        {
            Application.MapView.MapActioned -= OnMapViewMapActioned;
            base.OnViewDisappearingShared(animated);
        }

        public override void OnViewDisappearedNative(bool animated)
        {
            Application.MapView.Style.TileModeChanged -= OnTileModeChanged;

            base.OnViewDisappearedNative(animated);
        }

        /// <summary>
        /// Adds the route, the numbered markers and the labels to the shared style, skipping the
        /// source and marker layers when a previous visit already added them.
        /// </summary>
        private async Task BindMapAsync()
        {
            MapStyle mapStyle = Application.MapView.Style;

            mapStyle.EnsureTourRouteLayer(Tour);

            MapGeoJsonSource? poisSource = null;
            // When the source already exists, poisSource stays null; the label layer below is then
            // there from the earlier visit too.
            if (!mapStyle.HasSource(PointsSourceId))
            {
                MapFeatureCollection poisFeature = new MapFeatureCollection();
                // Ordinals are 1-based positions in the sorted array, not the tour's own Ordinal
                // values. The third stop gets the property "3" and images ending in "3", which the
                // layers' Concat expressions rebuild per feature.
                for (int i = 0; i < PointsOfInterest.Length; i++)
                {
                    int ordinal = i + 1;

                    PointOfInterest pointOfInterest = PointsOfInterest[i];
                    MapPoint point = new MapPoint($"CultureWalks-point-{pointOfInterest.Id}", new MapCoordinate(pointOfInterest.Latitude, pointOfInterest.Longitude));
                    // Properties are stored as strings; the label expression and the map-tap
                    // handler read PointOfInterestId back.
                    point.AddProperty("PointOfInterestId", pointOfInterest.Id.ToString());
                    point.AddProperty("Ordinal", ordinal.ToString());
                    poisFeature.Add(point);

                    WelbeBex.Xplat.UI.Image smallMarker = await Images.LoadSmallPointOfInterestMarkerAsync(TourType.Colour, ordinal);
                    mapStyle.AddImage(PointsOrdinalSmallMarkerId + ordinal, (AndroidGraphics.Bitmap)smallMarker);

                    WelbeBex.Xplat.UI.Image largeMarker = await Images.LoadLargePointOfInterestOrdinalMarkerAsync(TourType.Colour, ordinal);
                    mapStyle.AddImage(PointsOrdinalLargeMarkerId + ordinal, (AndroidGraphics.Bitmap)largeMarker);
                }

                MapGeoJsonSource poisSourceNonNull = new MapGeoJsonSource(PointsSourceId, poisFeature);
                mapStyle.AddSource(poisSourceNonNull);
                poisSource = poisSourceNonNull;

                // Small layer.
                mapStyle.AddLayer(new MapSymbolLayer(PointsOrdinalSmallLayerId, poisSourceNonNull)
                {
                    IconImageIdentifier = MapExpressions.Expression.Concat((MapExpressions.Expression)PointsOrdinalSmallMarkerId, MapExpressions.Expression.Get("Ordinal")),
                    IconAllowsOverlap = true,
                    IconIgnoresPlacement = true
                }, int.MaxValue);

                // Large layer.
                MapSymbolLayer largeLayer = new MapSymbolLayer(PointsOrdinalLargeLayerId, poisSourceNonNull)
                {
                    IconImageIdentifier = MapExpressions.Expression.Concat((MapExpressions.Expression)PointsOrdinalLargeMarkerId, MapExpressions.Expression.Get("Ordinal")),
                    IconAllowsOverlap = true,
                    IconIgnoresPlacement = true
                };
                // Stop ids are integer strings, so "none" matches no feature and the large layer
                // starts empty until PresentPointOfInterestMapMarker sets a real id.
                largeLayer.SetFilter(MapExpressions.Expression.Eq(MapExpressions.Expression.Get("PointOfInterestId"), (MapExpressions.Expression)"none"));
                mapStyle.AddLayer(largeLayer, int.MaxValue);
            }

            // The label images are added on every visit, including when the source already
            // existed.
            if (PointsOfInterest.Any())
            {
                // Label layers.
                foreach (PointOfInterest pointOfInterest in PointsOfInterest)
                {
                    WelbeBex.Xplat.UI.Image label = await Images.LoadLabelAsync(pointOfInterest.Name, TourType.Colour);
                    mapStyle.AddImage("point-marker-label-" + pointOfInterest.Id, (AndroidGraphics.Bitmap)label);
                }
                // The label layer goes at the small layer's current index. Its opacity is 0 up to
                // zoom 16 and 1 from zoom 16.1, so names show only when zoomed in, and they are
                // drawn 30 units below each point.
                if (!mapStyle.HasLayer(PointsOrdinalLabelLayerId))
                    mapStyle.AddLayer(new MapSymbolLayer(PointsOrdinalLabelLayerId, poisSource)
                    {
                        IconImageIdentifier = MapExpressions.Expression.Concat((MapExpressions.Expression)"point-marker-label-", MapExpressions.Expression.Get("PointOfInterestId")),
                        IconAllowsOverlap = true,
                        IconIgnoresPlacement = true,
                        IconOpacity = MapExpressions.Expression.Interpolate(MapExpressions.Expression.Linear(), MapExpressions.Expression.Zoom(),
                            MapExpressions.Expression.Stop(16, (MapExpressions.Expression)0),
                            MapExpressions.Expression.Stop(16.1, (MapExpressions.Expression)1)),
                        IconTranslation = (MapExpressions.Expression)new XPointF(0, 30),
                        IconTranslationAnchor = (MapExpressions.Expression)MapTextTranslationAnchor.ViewPort
                    }, mapStyle.IndexOfLayer(PointsOrdinalSmallLayerId));

                // Highlights the stop the walk starts at, to match its card.
                PresentPointOfInterestMapMarker(PointsOfInterest[PointOfInterestStartIndex]);
            }
        }

        /// <summary>
        /// Bottom inset is the visible height beneath the pager top plus 80. For example, with a
        /// screen height of 800 and CurrentTop 480, the bottom inset is 320 + 80 = 400. The top
        /// inset is the safe area plus the navigation bar plus 5.
        /// </summary>
        private void SetMapContentInsets(bool animated)
        {
            MapView map = Application.MapView;

            var insets = new EdgeInsets<float>
            {
                Top = Environment.WindowSafeAreaInsets.Top + NavigationBarHeight + 5,
                Bottom = Environment.ScreenHeight - PagerView.CurrentTop
            };

            // Ensure space for footer bar and card top visibility.
            insets.Bottom += 80;

            map.SetContentInsets(insets, animated);
        }

        /// <summary>
        /// Only the centre changes, so the zoom is kept; the camera move animates over 200 ms
        /// before the marker is highlighted.
        /// </summary>
        private void MoveToPointOfInterest(PointOfInterest pointOfInterest)
        {
            MapView map = Application.MapView;

            MapCamera camera = map.Camera;
            camera.CenterCoordinate = new MapCoordinate(pointOfInterest.Latitude, pointOfInterest.Longitude);
            map.SetCamera(camera, true, TimeSpan.FromMilliseconds(200));

            PresentPointOfInterestMapMarker(pointOfInterest);
        }

        /// <summary>
        /// Filters the large layer down to one stop's id; if the layer is not yet in the style,
        /// nothing happens.
        /// </summary>
        private void PresentPointOfInterestMapMarker(PointOfInterest pointOfInterest)
        {
            MapStyle mapStyle = Application.MapView.Style;

            MapLayer? maybeLargeMarkerLayer = mapStyle.GetLayer(PointsOrdinalLargeLayerId);
            if (maybeLargeMarkerLayer != null)
            {
                maybeLargeMarkerLayer.SetFilter(MapExpressions.Expression.Eq(MapExpressions.Expression.Get("PointOfInterestId"), (MapExpressions.Expression)pointOfInterest.Id.ToString()));
            }
        }

        /// <summary>
        /// poiNumber is the stop's 1-based position, or 0 if it is not in the array. Any exception
        /// is logged rather than thrown, so a failed analytics call never interrupts paging.
        /// </summary>
        private void TrackPointOfInterestCardView(PointOfInterest pointOfInterest)
        {
            try
            {
                string screenName = $"Walk Poi - {Tour.Name} {Tour.Tagline}, {pointOfInterest.Name}";
                int poiNumber = Array.IndexOf(PointsOfInterest, pointOfInterest) + 1;

                Analytics.TrackScreenView(screenName, nameof(PointOfInterestDetailController));

                Analytics.TrackEvents(
                    new AnalyticsEvent(AnalyticsEventType.PointOfInterest, new Dictionary<string, string>
                    {
                        ["walk_name"] = $"{Tour.Name} {Tour.Tagline}",
                        ["screenname"] = screenName,
                        ["screenclass"] = GetType().Name,
                        ["poi_number"] = poiNumber.ToString(),
                        ["poi_name"] = pointOfInterest.Name
                    }));
            }
            catch (Exception ex)
            {
                Log.Error("Failed to track analytics on Tour POI card change.", ex);
            }
        }

        /// <summary>
        /// Page indexes outside the array are ignored.
        /// </summary>
        private void OnPagerPageChanged(object? sender, PointOfInterestPagerView.PageChangedEventArgs e)
        {
            if (e.NewPageIndex >= 0 && e.NewPageIndex < PointsOfInterest.Length)
            {
                PointOfInterest newPointOfInterest = PointsOfInterest[e.NewPageIndex];
                MoveToPointOfInterest(newPointOfInterest);
                TrackPointOfInterestCardView(newPointOfInterest);
            }
        }

        /// <summary>
        /// The overview's scroll range is its content width minus one item. For example, with a
        /// content width of 1000, an item width of 200 and a Percent of 0.5, it scrolls to 400.
        /// </summary>
        private void OnPagerScrolled(object? sender, PointOfInterestPagerView.ScrolledEventArgs e)
        {
            var overview = LinearOverview.ScrollView;
            var overviewContentItemWidth = LinearOverview.ContentItemWidth;

            overview.ScrollTo((int)((LinearOverview.ContentWidth - overviewContentItemWidth) * e.Percent), 0);
        }

        /// <summary>
        /// Drag movement animates the inset change, while a resize applies it immediately.
        /// </summary>
        private void OnPagerPositionChanged(object? sender, ResizableSheet.PositionChangedEventArgs e)
        {
            SetMapContentInsets(true);
        }

        private void OnPagerResized(object? sender, ResizableSheet.ResizedEventArgs e)
        {
            SetMapContentInsets(false);
        }

        private void OnOverviewItemActioned(object? sender, TourLinearOverview.ActionedEventArgs e)
        {
            PagerView.ScrollToPage(e.PointOfInterestIndex, true);
        }

        /// <summary>
        /// Of the tapped features that are MapPoints, the one with the lowest latitude is chosen.
        /// Its id defaults to "0" when the property is missing, and an id not found in this tour
        /// gives an index of −1, which is ignored.
        /// </summary>
        private void OnMapViewMapActioned(object? sender, MapView.MapActionedEventArgs e)
        {
            MapPoint point = e.Features.OfType<MapPoint>().OrderBy((i) => i.Coordinate.Latitude).FirstOrDefault();
            if (point != null)
            {
                string pointOfInterestId = point.GetProperty<string>("PointOfInterestId", "0");
                PointOfInterest pointOfInterest = PointsOfInterest.SingleOrDefault((i) => i.Id == int.Parse(pointOfInterestId));
                int index = Array.IndexOf(PointsOfInterest, pointOfInterest);
                if (index >= 0)
                {
                    PagerView.ScrollToPage(index, true);
                }
            }
        }

        /// <summary>
        /// Satellite tiles get the light route colour; any other mode gets the dark one.
        /// </summary>
        private void OnTileModeChanged(object? sender, EventArgs e)
        {
            MapView map = Application.MapView;

            if (map.Style.GetLayer(MapStyle.GetTourRouteLayerIdentifier(Tour)) is MapLineLayer tourRouteLayer)
            {
                tourRouteLayer.LineColour = map.Style.TileMode == MapTileMode.Satellite ? Theme.TextLightColour : Theme.TextDarkColour;
            }
        }
    }
}
