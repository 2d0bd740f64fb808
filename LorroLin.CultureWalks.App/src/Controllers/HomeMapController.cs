/*
 * Runs the home map screen. A two-button switch in the navigation bar chooses between tour start
 * markers and point-of-interest markers, a filter popover narrows either set to one tour type, and
 * tapping a marker opens a callout card that leads to a detail screen. The Shared hooks wire up
 * the controls and the map events, and the Native hooks place Android views below the translucent
 * bar using safe-area insets. BindMapAsync is the central refresh: it clears highlight layers and
 * the callout, lazily builds the current mode's GeoJSON source and symbol layer, applies the
 * filter and re-presents the callout for any selection. Event handlers update the private
 * selection, mode and filter properties before calling it again. Point-of-interest name labels are
 * rendered off the UI thread, and their layer is only created from camera changes once those
 * images exist and the zoom reaches 16.
 */
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Models.MapExpressions;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelbeBex.Graphics;
using WelbeBex.Xplat;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using static LorroLin.CultureWalks.App.Views.HomeFilterPopover;
using static LorroLin.CultureWalks.App.Views.HomeMapModeButtons;
using static LorroLin.CultureWalks.App.Views.MapView;
using Size = WelbeBex.Xplat.UI.Size;

namespace LorroLin.CultureWalks.App.Controllers
{
    class HomeMapController : ViewController, IAnalyticsScreenViewProvider
    {
        /// <summary>
        /// Measured in dp. It sets the callout's side margins and is also added to the callout's
        /// upward slide offset.
        /// </summary>
        private const int CalloutMargin                        = 18;
        private const int CalloutHeight                        = 136;
        /// <summary>
        /// Android's ViewPropertyAnimator takes this as milliseconds. The same value is used for
        /// the fade-in and the fade-out.
        /// </summary>
        private const int CalloutPresentationAnimationDuration = 250;

        /// <summary>
        /// These identifiers are how this controller finds its own sources and layers again on the
        /// shared map style. The labels layer is looked up in both BindMapAsync and
        /// OnMapCameraChanged, so it must keep the same name in both places.
        /// </summary>
        private const string SmallTourMarkersLayerIdentifier            = "CultureWalks-home-tours-small-marker-layer";
        private const string SmallPointOfInterestSourceIdentifier       = "CultureWalks-home-points-small-source";
        private const string SmallPointOfInterestMarkersLayerIdentifier = "CultureWalks-home-points-small-marker-layer";
        private const string SmallPointOfInterestLabelsLayerIdentifier  = "CultureWalks-home-points-small-label-layer";

        /// <summary>
        /// Each list gains an identifier only when its layer is first created. MapLayerIdentifiers
        /// reports one list or the other, depending on the selected mode.
        /// </summary>
        private readonly List<string> tourLayerIdentifiers              = new List<string>();
        private readonly List<string> pointOfInterestLayerIdentifiers   = new List<string>();
        
        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            // The popover is added with -1 for both sizes, which is Android's MATCH_PARENT, so it
            // covers the whole root FrameLayout.
            FilterPopover.AsNative(v =>
            {
                ((FrameLayout) View).AddView(v, -1, -1, config =>
                {
                    // The top margin is the top safe-area inset plus the navigation bar height,
                    // converted to pixels, so the popover starts just below the translucent bar.
                    config.TopMargin = DroidExtensions.dp(Environment.WindowSafeAreaInsets.Top + NavigationBarHeight);
                });
            });
        }
        
        public override void OnViewAppearingNative(bool animated)
        {
            base.OnViewAppearingNative(animated);
            
            // This runs on every appearance, so the map's tools view is always pushed below the
            // bar, 10 dp lower than the popover.
            Application.MapView.ToolsView.AsNative(v =>
            {
                // The cast requires the parent to give margin layout params. Assigning
                // LayoutParameters back is what makes Android lay the view out again with the new
                // margin.
                var layoutParams = (ViewGroup.MarginLayoutParams) v.LayoutParameters;
                layoutParams.TopMargin = DroidExtensions.dp(Environment.WindowSafeAreaInsets.Top + NavigationBarHeight + 10f);
                v.LayoutParameters = layoutParams;
            });
        }
        
        /// <summary>
        /// Makes the new callout the active one and hooks its action. It is added fully
        /// transparent, flush with the bottom edge through Bottom gravity, and then slides up while
        /// fading in.
        /// </summary>
        private void PresentFeatureCalloutNative(MapFeatureCallout callout)
        {
            var oldCallout = ActiveFeatureCallout;
            ActiveFeatureCallout = callout;
            callout.Actioned += OnFeatureCalloutActioned;
            callout.Alpha = 0;
            
            ((FrameLayout) View).AddView(callout, -1, DroidExtensions.dp(CalloutHeight), config =>
            {
                config.LeftMargin = config.RightMargin = DroidExtensions.dp(CalloutMargin);
                config.Gravity = GravityFlags.Bottom;
            });

            // Example: with a bottom inset of 24, the offset is 24 + 74 + 18 = 116 dp, and the
            // negative TranslationY lifts the card by that much.
            var offset = Environment.WindowSafeAreaInsets.Bottom + 74f + CalloutMargin;
            callout.Animate()
                .SetDuration(CalloutPresentationAnimationDuration)
                .TranslationY(-DroidExtensions.dp(offset))
                .Alpha(1);
            
            // The old callout is dismissed only after ActiveFeatureCallout has moved on, so the
            // fading card is no longer the active one. On the first presentation oldCallout is
            // null, and the method below ignores it.
            DismissFeatureCalloutNative(oldCallout);
        }
        
        private void DismissFeatureCalloutNative(MapFeatureCallout callout)
        {
            if (callout == null) return;
            
            // The callout fades where it is, without moving back down. It is unhooked and removed
            // from its parent only in the end action, so it stays on screen for the whole fade and
            // then stops routing taps to OnFeatureCalloutActioned.
            callout.Animate()
                .SetDuration(CalloutPresentationAnimationDuration)
                .Alpha(0)
                .WithEndAction(new Java.Lang.Runnable(() =>
                {
                    callout.Actioned -= OnFeatureCalloutActioned;
                    (callout.Parent as ViewGroup)?.RemoveView(callout);
                }));
        }
        
        public override bool NavigationBarIsTranslucent         => true;
        public override bool NavigationBarHasLightContent       => false;
        /// <summary>
        /// The filter button shows as active while the popover is visible.
        /// OnFilterVisibilityChanged asks for the bar theme to be applied again whenever that
        /// visibility changes.
        /// </summary>
        public override bool NavigationBarLeftButtonBackgroundActive => FilterPopover.IsVisible;
        
        /// <summary>
        /// The badge takes the filtered tour type's colour. With no filter, it falls back to a
        /// colour string with every channel, alpha included, at zero.
        /// </summary>
        public override Colour NavigationBarLeftButtonBadgeTintColour =>
            Colour.FromString(TourTypeFilter?.Colour ?? "#00000000");
        
        public override bool MapViewEditor => true;

        /// <summary>
        /// Index 0 is the walks button, following the order in which the buttons are built. ToArray
        /// hands back a copy of the list.
        /// </summary>
        public override string[] MapLayerIdentifiers => (ModeButtons.SelectedIndex == 0 ? tourLayerIdentifiers : pointOfInterestLayerIdentifiers).ToArray();
        
        private HomeMapModeButtons ModeButtons { get; set; }
        private HomeFilterPopover FilterPopover { get; set; }

        private MapFeatureCallout ActiveFeatureCallout { get; set; }
        private TourType          TourTypeFilter       { get; set; }
        private Tour              SelectedTour         { get; set; }
        private PointOfInterest   SelectedPointOfInterest { get; set; }
        /// <summary>
        /// This is set only from the mode buttons, where index 1 means points of interest.
        /// BindMapAsync branches on this flag, not on ModeButtons.SelectedIndex.
        /// </summary>
        private bool              InPointsOfInterestMode { get; set; }
        
        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            NavigationItem.LeftBarButtonItem = new XBarButtonItem
            {
                Image               = Images.GetIcon("filter", new Size(30, 30), 22, Colour.Black),
                AccessibilityLabel  = "Filter"
            };

            NavigationItem.LeftBarButtonItem.Actioned += OnFilterButtonActioned;
            
            // The order of these buttons fixes the indices the rest of the class relies on: 0 for
            // walks and 1 for points of interest.
            ModeButtons = new HomeMapModeButtons(
            new HomeMapModeButtons.Data(Strings.HomeMapTypeButtonWalks), 
            new HomeMapModeButtons.Data(Strings.HomeMapTypeButtonPointsOfInterest));
            ModeButtons.Actioned             += OnModeButtonActioned;
            NavigationItem.TitleView          = ModeButtons;

            // The popover starts hidden and transparent. The filter button's Toggle is what shows
            // it.
            FilterPopover = new HomeFilterPopover
            {
                Alpha = 0,
                Visibility = ViewStates.Invisible
            };
            FilterPopover.Actioned           += OnFilterChanged;
            FilterPopover.VisibilityChanged  += OnFilterVisibilityChanged;

            // Unlike the tap and tile-mode handlers, this subscription is not removed when the
            // screen disappears. The handler therefore checks for itself which controller is on
            // top.
            Application.MapView.CameraChanged += OnMapCameraChanged;
            // This opens the screen with an animated move to zoom 12 over the given centre, taking
            // half a second.
            Application.MapView.SetCamera(new MapCamera
            {
                ZoomLevel       = 12,
                CenterCoordinate= new MapCoordinate(-33.88917, 151.20226)
            }, true, TimeSpan.FromSeconds(0.5));
        }
        
        public override void OnViewAppearedShared(bool animated)
        {
            base.OnViewAppearedShared(animated);
            
            // These handlers are paired with the removals in OnViewDisappearingShared, so taps and
            // tile changes are handled only while this screen is showing.
            Application.MapView.MapActioned += OnMapViewMapActioned;
            Application.MapView.Style.TileModeChanged += OnTileModeChanged;

            // The map is rebound after a 0.1 second delay on every appearance. Returning from a
            // detail screen therefore shows the current selection's callout and highlight again.
            Async.DoAfter(0.1, () =>
            {
                BindMapAsync();
            });
        }

        public override void OnViewDisappearingShared(bool animated)
        {
            Application.MapView.MapActioned -= OnMapViewMapActioned;
            Application.MapView.Style.TileModeChanged -= OnTileModeChanged;
            
            base.OnViewDisappearingShared(animated);
        }
        
        private async Task BindMapAsync()
        {
            // Clearing the route and large-marker layers and the callout first means only the
            // current selection gets highlighted again below.
            HideFeatureLayers();
            DismissFeatureCallout();
            
            if (InPointsOfInterestMode)
            {
                // The first call builds the source, the images and the layer. Later calls only
                // make the existing layer visible.
                var markersLayer = await EnsureSmallPointOfInterestMarkerLayerAsync();
                var labelsLayer = Application.MapView.Style.GetLayer(SmallPointOfInterestLabelsLayerIdentifier);
                // Labels are shown here only if their layer already exists and the zoom is at
                // least 16. Otherwise OnMapCameraChanged creates the layer or hides it.
                if (Application.MapView.Camera.ZoomLevel >= 16 && labelsLayer != null)
                {
                    labelsLayer.Visible = true;
                }
                var smallTourMarkersLayer = Application.MapView.Style.GetLayer(SmallTourMarkersLayerIdentifier);
                if (smallTourMarkersLayer != null)
                {
                    smallTourMarkersLayer.Visible = false;
                }
                
                if (TourTypeFilter != null)
                {
                    // TourTypeId is stored on each feature as a string, so the filter compares it
                    // against the Id's string form. Example: a filter with Id 3 keeps only
                    // features whose TourTypeId is "3".
                    var expression = Expression.Eq(Expression.Get("TourTypeId"), TourTypeFilter.Id.ToString());
                    markersLayer.SetFilter(expression);
                    labelsLayer?.SetFilter(expression);
                }
                else
                {
                    markersLayer.SetFilter(null);
                    labelsLayer?.SetFilter(null);
                }

                // Selections in both modes survive a mode switch, so switching back brings back
                // the callout for whatever was selected in that mode.
                if (SelectedPointOfInterest != null)
                {
                    PresentFeatureCalloutAsync(new MapFeatureCallout(SelectedPointOfInterest));
                }
            }
            else
            {
                var markersLayer = await EnsureSmallTourMarkerLayerAsync();
                // The other mode's markers and labels are hidden, leaving only tour markers on the
                // map.
                var smallPointOfInterestMarkerLayer = Application.MapView.Style.GetLayer(SmallPointOfInterestMarkersLayerIdentifier);
                if (smallPointOfInterestMarkerLayer != null)
                {
                    smallPointOfInterestMarkerLayer.Visible = false;
                }
                var smallPointOfInterestLabelsLayer = Application.MapView.Style.GetLayer(SmallPointOfInterestLabelsLayerIdentifier);
                if (smallPointOfInterestLabelsLayer != null)
                {
                    smallPointOfInterestLabelsLayer.Visible = false;
                }
                
                if (TourTypeFilter != null)
                {
                    markersLayer.SetFilter(Expression.Eq(Expression.Get("TourTypeId"), TourTypeFilter.Id.ToString()));
                }
                else
                {
                    markersLayer.SetFilter(null);
                }

                // The callout is shown without awaiting it, so its image loading and layer setup
                // finish after this method has returned.
                if (SelectedTour != null)
                {
                    PresentFeatureCalloutAsync(new MapFeatureCallout(SelectedTour));
                }
            }
        }

        private async Task<MapLayer> EnsureSmallTourMarkerLayerAsync()
        {
            var mapStyle    = Application.MapView.Style;
            var sourceIdentifier = "CultureWalks-home-tours-marker-source";
            // Whether the source already exists on the style decides if the features and icons
            // still need to be built.
            var markersSource = mapStyle.GetSource(sourceIdentifier);
            
            if (markersSource == null)
            {
                // Only tours with more than one waypoint get a marker, and it is placed at the
                // first waypoint.
                var coordinates = Data.AppData.Tours.Where(i => i.Waypoints.Length > 1).ToDictionary(i => i, i => new MapCoordinate(i.Waypoints.First().Latitude, i.Waypoints.First().Longitude));

                var features = new MapFeatureCollection();
                
                foreach (var kvp in coordinates)
                {
                    var tour = kvp.Key;
                    // Example: tour 7 becomes feature "CultureWalks-home-tours-7-marker-feature",
                    // with TourId 7 and TourTypeId stored as a string.
                    var point = new MapPoint(string.Format("{0}-home-tours-{1}-marker-feature", "CultureWalks", tour.Id), kvp.Value);
                    point.AddProperty("TourId",         tour.Id);
                    point.AddProperty("TourTypeId",     tour.TypeId.ToString());
                    features.Add(point);
                    
                    // Each tour gets its own icon, "home-tour-marker-icon-7" for tour 7. The
                    // layer's IconImageIdentifier builds the same name from the feature's TourId.
                    var markerId = string.Concat("home-tour-marker-icon-", tour.Id);
                    var markerImage = await Images.LoadSmallTourMarkerAsync(tour);
                    mapStyle.AddImage(markerId, (Android.Graphics.Bitmap) markerImage);
                }
                
                // The image awaits above let another call to this method add the source first, so
                // the style is checked again before a source is added.
                markersSource = mapStyle.GetSource(sourceIdentifier);
                if (markersSource == null)
                {
                    markersSource = new MapGeoJsonSource(sourceIdentifier, features);
                    mapStyle.AddSource(markersSource);
                }
            }
            
            var markersLayer = mapStyle.GetLayer(SmallTourMarkersLayerIdentifier);
            if (markersLayer == null)
            {
                // Allowing overlap and ignoring placement draws every marker even where markers
                // collide. The scale rises linearly from 0.66 at zoom 13 to 1 at zoom 16, so at
                // zoom 14.5 it is 0.83.
                markersLayer = new MapSymbolLayer(SmallTourMarkersLayerIdentifier, markersSource)
                {
                    IconImageIdentifier = Expression.Concat("home-tour-marker-icon-", Expression.Get("TourId")),
                    IconAllowsOverlap   = true,
                    IconIgnoresPlacement= true,
                    IconScale           = Expression.Interpolate
                    (
                        Expression.Linear(), 
                        Expression.Zoom(),
                        Expression.Stop(13, .66),
                        Expression.Stop(16, 1)
                    )
                };
                // Recording the identifier makes this layer part of MapLayerIdentifiers while the
                // walks mode is selected.
                tourLayerIdentifiers.Add(markersLayer.Identifier);
                mapStyle.AddLayer(markersLayer, int.MaxValue);
            }
            
            // Visibility is set on every call, because the other mode and
            // PresentFeatureCalloutAsync hide this layer.
            markersLayer.Visible = true;

            return markersLayer;
        }

        private async Task<MapLayer> EnsureSmallPointOfInterestMarkerLayerAsync()
        {
            var mapStyle = Application.MapView.Style;
            var markersSource = mapStyle.GetSource(SmallPointOfInterestSourceIdentifier);
            
            if (markersSource == null)
            {
                // Every point of interest gets a feature. Its Name and DefaultTourTypeId are
                // stored as feature properties for the filter and the icon lookup.
                var pointCoordinates = Data.AppData.PointsOfInterest.ToDictionary(i => i, i => new MapCoordinate(i.Latitude, i.Longitude));

                var features = new MapFeatureCollection();
                
                foreach (var kvp in pointCoordinates)
                {
                    var pointOfInterest = kvp.Key;
                    var point = new MapPoint(
                        string.Format("{0}-home-points-{1}-marker-feature", 
                            "CultureWalks",
                            pointOfInterest.Id), 
                        kvp.Value);
                    point.AddProperty("PointOfInterestId",  pointOfInterest.Id);
                    point.AddProperty("Name",               pointOfInterest.Name);
                    point.AddProperty("TourTypeId",         pointOfInterest.DefaultTourTypeId.ToString());
                    features.Add(point);
                }
                
                // We create the images on a different thread to try and avoid locking up the UI.
                Task.Run(async () =>
                {
                    // Labels are keyed by point-of-interest id. Each one is drawn from the point's
                    // name and the colour of its default tour type.
                    var labelImages = new Dictionary<int, WelbeBex.Xplat.UI.Image>();
                    foreach (var kvp in pointCoordinates)
                    {
                        var pointOfInterest = kvp.Key;
                        var tourType = Data.GetTourType(pointOfInterest.DefaultTourTypeId);
                        var labelImage = await Images.LoadLabelAsync(pointOfInterest.Name, tourType.Colour);
                        labelImages.Add(pointOfInterest.Id, labelImage);
                    }
                    
                    // Images are added to the map style back on the UI thread. The flag is set
                    // only after they are all added, which opens the way for OnMapCameraChanged to
                    // build the label layer.
                    Environment.InvokeOnUIThread(() =>
                    {
                        foreach (var kvp in labelImages)
                        {
                            var markerId = string.Concat("home-point-marker-label-", kvp.Key);
                            mapStyle.AddImage(markerId, (Android.Graphics.Bitmap) kvp.Value);
                        }

                        pointOfInterestLayerLabelsLoaded = true;
                    });
                });
                
                // The hash set removes repeated tour type ids, so points that share a type share
                // one icon, such as "home-point-marker-icon-3". The layer builds that same name
                // from each feature's TourTypeId.
                foreach (var tourTypeId in Data.AppData.PointsOfInterest.Select(i => i.DefaultTourTypeId).ToHashSet())
                {
                    var markerId = string.Concat("home-point-marker-icon-", tourTypeId);
                    var markerImage = await Images.LoadSmallPointOfInterestMarkerAsync(Data.GetTourType(tourTypeId).Colour);
                    mapStyle.AddImage(markerId, (Android.Graphics.Bitmap) markerImage);
                }
                
                // The source is added after the icons are loaded, without waiting for the
                // background label rendering.
                markersSource = new MapGeoJsonSource(SmallPointOfInterestSourceIdentifier, features);
                mapStyle.AddSource(markersSource);
            }
            
            var markersLayer = mapStyle.GetLayer(SmallPointOfInterestMarkersLayerIdentifier);
            if (markersLayer == null)
            {
                // The scale rises linearly from 0.25 at zoom 13 to 1 at zoom 16, so at zoom 14.5
                // it is 0.625.
                markersLayer = new MapSymbolLayer(SmallPointOfInterestMarkersLayerIdentifier, markersSource)
                {
                    IconImageIdentifier = Expression.Concat("home-point-marker-icon-", Expression.Get("TourTypeId")),
                    IconAllowsOverlap   = true,
                    IconIgnoresPlacement= true,
                    IconScale           = Expression.Interpolate(
                        Expression.Linear(), 
                        Expression.Zoom(), 
                        Expression.Stop(13, .25),
                        Expression.Stop(16, 1))
                };
                pointOfInterestLayerIdentifiers.Add(markersLayer.Identifier);
                mapStyle.AddLayer(markersLayer, int.MaxValue);
            }

            markersLayer.Visible = true;
            return markersLayer;
        }
        
        /// <summary>
        /// The card is shown before any image awaits, so it appears at once while the large marker
        /// and route arrive afterwards. A callout for a point of interest goes down the first
        /// branch, and any other callout is treated as a tour.
        /// </summary>
        private async Task PresentFeatureCalloutAsync(MapFeatureCallout callout)
        {
            HideFeatureLayers();
            PresentFeatureCalloutNative(callout);
            
            if (callout.PointOfInterest is PointOfInterest pointOfInterest)
            {
                var mapStyle = Application.MapView.Style;

                foreach (var layer in mapStyle.Layers)
                {
                    var layerIdentifier = layer.Identifier;
                    if (layerIdentifier.Contains("point-large-marker"))
                    {
                        layer.Visible = false;
                    }
                }
                
                var markerImage = await Images.LoadLargePointOfInterestMarkerAsync(pointOfInterest);
                // The large marker comes from a MapStyle helper that receives the loaded image and
                // may return null. It is shown only when a layer comes back.
                var markersLayer = mapStyle.EnsurePointOfInterestMarkerLayer(pointOfInterest, markerImage);
                if (markersLayer != null)
                {
                    markersLayer.Visible = true;
                }
            }
            else if(callout.Tour is Tour tour)
            {
                var mapStyle = Application.MapView.Style;

                // The tour's route line is made visible alongside its large marker.
                var routeLayer = mapStyle.EnsureTourRouteLayer(tour);
                if (routeLayer != null)
                {
                    routeLayer.Visible = true;
                }

                // Hiding the small tour markers leaves only the selected tour's route and large
                // marker. The next BindMapAsync shows them again through
                // EnsureSmallTourMarkerLayerAsync.
                mapStyle.GetLayer(SmallTourMarkersLayerIdentifier).Visible = false;
                
                var tourMarkerImage = await Images.LoadLargeTourMarkerAsync(tour);
                var largeTourLayer = mapStyle.EnsureTourMarkerLayer(tour, tourMarkerImage);
                if (largeTourLayer != null)
                {
                    largeTourLayer.Visible = true;
                }
            }
        }

        /// <summary>
        /// This acts on whichever callout is active. The callout is left recorded as active until
        /// the next presentation replaces it.
        /// </summary>
        private void DismissFeatureCallout()
        {
            DismissFeatureCalloutNative(ActiveFeatureCallout);
        }

        /// <summary>
        /// Matching fragments of identifiers catches every route and large-marker layer, whatever
        /// tour or point it was created for.
        /// </summary>
        private void HideFeatureLayers()
        {
            var mapStyle = Application.MapView.Style;
            
            foreach (var layer in mapStyle.Layers)
            {
                var layerIdentifier = layer.Identifier;
                if (layerIdentifier.Contains("tour-route-layer") || layerIdentifier.Contains("tour-large-marker") || layerIdentifier.Contains("point-large-marker"))
                {
                    layer.Visible = false;
                }
            }
        }
        
        /// <summary>
        /// This is set only on the UI thread once every label image has been added, so the label
        /// layer is never built before its images exist.
        /// </summary>
        private bool pointOfInterestLayerLabelsLoaded;
        private void OnMapCameraChanged(object sender, EventArgs e)
        {
            // The subscription stays active after leaving this screen, so the handler acts only
            // when the top of the navigation stack is a HomeController. It also waits until the
            // labels have loaded.
            if (NavigationController.Controllers.Last() is HomeController && pointOfInterestLayerLabelsLoaded)
            {
                var mapView = (MapView) sender;
                var mapStyle = mapView.Style;
                
                var labelLayer = mapStyle.GetLayer(SmallPointOfInterestLabelsLayerIdentifier);

                // Labels appear only in point-of-interest mode at zoom 16 or more. In every other
                // case an existing label layer is hidden.
                if (InPointsOfInterestMode && mapView.Camera.ZoomLevel >= 16)
                {
                    if (labelLayer == null)
                    {
                        var pointSource = mapStyle.GetSource(SmallPointOfInterestSourceIdentifier);
                        // Each label image is picked from the feature's PointOfInterestId. Opacity
                        // goes from 0 at zoom 16 to 1 at zoom 16.1, so labels fade in almost as
                        // soon as the threshold is passed, and they are offset by (0, 30) in
                        // viewport space.
                        var labelLayer2 = new MapSymbolLayer(SmallPointOfInterestLabelsLayerIdentifier, pointSource)
                        {
                            IconImageIdentifier = Expression.Concat("home-point-marker-label-", Expression.Get("PointOfInterestId")),
                            IconAllowsOverlap   = true,
                            IconIgnoresPlacement= true,
                            IconOpacity = Expression.Interpolate(
                                Expression.Linear(),
                                Expression.Zoom(),
                                Expression.Stop(16, 0),
                                Expression.Stop(16.1, 1)),
                            IconTranslation      = new XPointF(0, 30),
                            IconTranslationAnchor = MapTextTranslationAnchor.ViewPort
                        };
                        pointOfInterestLayerIdentifiers.Add(labelLayer2.Identifier);
                        // The layer is inserted one index below the markers layer's index.
                        // Example: with the markers at index 40, the labels go in at 39.
                        mapView.Style.AddLayer(labelLayer2, mapView.Style.IndexOfLayer(SmallPointOfInterestMarkersLayerIdentifier) - 1);
                        
                        labelLayer = labelLayer2;
                    }
                    
                    if (!labelLayer.Visible)
                    {
                        labelLayer.Visible = true;
                    }
                }
                else
                {
                    if (labelLayer != null && labelLayer.Visible)
                    {
                        labelLayer.Visible = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Switching mode closes the filter popover. It keeps the filter and both selections and
        /// then rebinds the map for the new mode.
        /// </summary>
        private void OnModeButtonActioned(object sender, HomeMapModeButtons.ButtonActionedEventArgs e)
        {
            FilterPopover.Hide(true);
            
            InPointsOfInterestMode = e.SelectedIndex == 1;
            
            BindMapAsync();
        }
        
        private void OnFilterButtonActioned(object sender, EventArgs e)
        {
            FilterPopover.Toggle(true);
        }

        private void OnFilterChanged(object sender, HomeFilterPopover.ButtonActionedEventArgs e)
        {
            var tourTypeButton = (TourTypeButton) sender;
            // A tour type whose Id is 0 or less stands for no filter and clears TourTypeFilter.
            TourTypeFilter = tourTypeButton.TourType.Id > 0 ? tourTypeButton.TourType : null;
            
            // Clearing both selections means the rebind below presents no callout.
            SelectedTour            = null;
            SelectedPointOfInterest = null;
            (NavigationController as NavigationController)?.SetNavigationBarTheme(this, true);
            
            BindMapAsync();

            // An analytics event is sent only when a real tour type is chosen. Choosing the
            // no-filter option is not tracked.
            if (TourTypeFilter != null)
            {
                Analytics.TrackEvents(new[]
                {
                    new AnalyticsEvent(AnalyticsEventType.Filter, new Dictionary<string, string>
                    {
                        {"tag_group", "Type"},
                        {"tag", TourTypeFilter.ShortName},
                        {"screenname", ScreenName},
                        {"screenclass", GetType().Name}
                    })
                });
            }
        }
        
        private void OnFilterVisibilityChanged(object sender, EventArgs e)
        {
            (NavigationController as NavigationController)?.SetNavigationBarTheme(this, true);
        }

        /// <summary>
        /// Handles a tap on the map.
        /// </summary>
        private void OnMapViewMapActioned(object sender, MapActionedEventArgs e)
        {
            // When several point features are under the tap, the one with the lowest latitude
            // wins.
            var mapPoint = e
                .Features
                .OfType<MapPoint>()
                .OrderBy(i => i.Coordinate.Latitude)
                .FirstOrDefault();
            if (mapPoint != null)
            {
                var mapCamera = Application.MapView.Camera;
                mapCamera.CenterCoordinate = mapPoint.Coordinate;
                // The tapped point is centred with an animated camera move, keeping the current
                // zoom.
                Application.MapView.SetCamera(mapCamera, true);
                
                var eventProperties = new Dictionary<string, string>();
                eventProperties["action"] = "Map Icon";
                eventProperties["screenclass"] = GetType().Name;
                
                // If no point of interest has the id read from the feature, the feature is looked
                // up as a tour marker by its TourId instead.
                var pointOfInterestId = mapPoint.GetProperty<int>("PointOfInterestId");
                var pointOfInterest = Data.AppData.PointsOfInterest.SingleOrDefault(i => i.Id == pointOfInterestId);
                if (pointOfInterest is PointOfInterest)
                {
                    SelectedPointOfInterest = pointOfInterest;
                    
                    eventProperties["screenname"]   = "Places";
                    eventProperties["poi_name"]     = pointOfInterest.Name;
                    
                    Analytics.TrackEvents(new[] { new AnalyticsEvent(AnalyticsEventType.PointOfInterest, eventProperties) });
                }
                else
                {
                    var tourId  = mapPoint.GetProperty<int>("TourId");
                    var tour    = Data.AppData.Tours.SingleOrDefault(i => i.Id == tourId);
                    if (tour is Tour)
                    {
                        SelectedTour = tour;

                        eventProperties["screenname"]   = "Walks";
                        eventProperties["walk_name"]    = tour.Name;
                        
                        Analytics.TrackEvents(new[] { new AnalyticsEvent(AnalyticsEventType.Walks, eventProperties) });
                    }
                }
            }
            else
            {
                // A tap that hits no point feature clears both selections, so the rebind removes
                // the callout and the highlights.
                SelectedTour            = null;
                SelectedPointOfInterest = null;
            }
            
            // This runs for every tap, selected or not, and rebuilds the highlights and callout
            // from the new selection.
            BindMapAsync();
        }
        
        /// <summary>
        /// Handles the active callout's action button: it pushes the matching detail screen and
        /// logs a map-to-detail event.
        /// </summary>
        private void OnFeatureCalloutActioned(object sender, MapFeatureCallout.ActionedEventArgs e)
        {
            ViewController controller;
            var eventProperties = new Dictionary<string, string>();
            eventProperties["action"] = "Map to Detail";
            eventProperties["screenclass"] = GetType().Name;
            // The destination follows the callout's contents, not the current mode.
            if (e.PointOfInterest != null)
            {
                controller = new PointOfInterestDetailController(e.PointOfInterest, null);
                
                eventProperties["screenname"]   = "Places";
                eventProperties["poi_name"]     = e.PointOfInterest.Name;
                
                Analytics.TrackEvents(new[] { new AnalyticsEvent(AnalyticsEventType.PointOfInterest, eventProperties) });
            }
            else
            {
                // Any callout without a point of interest is treated as a tour, so e.Tour is
                // expected to be set here.
                controller = new TourIntroController(e.Tour);

                eventProperties["screenname"]   = "Walks";
                eventProperties["walk_name"]    = e.Tour.Name;
                
                Analytics.TrackEvents(new[] { new AnalyticsEvent(AnalyticsEventType.Walks, eventProperties) });
            }
            
            NavigationController.PushController(controller, true);
        }

        /// <summary>
        /// Only a selected tour has a route to recolour. The route layer is found through the
        /// identifier MapStyle derives from the tour.
        /// </summary>
        private void OnTileModeChanged(object sender, EventArgs e)
        {
            if (SelectedTour != null)
            {
                // Apply the highlight colour.
                var mapView = Application.MapView;
                var routeLayer = mapView.Style.GetLayer(MapStyle.GetTourRouteLayerIdentifier(SelectedTour)) as MapLineLayer;
                if (routeLayer != null)
                {
                    // Satellite tiles get the theme's light text colour, and every other tile mode
                    // gets the dark one.
                    routeLayer.LineColour = mapView.Style.TileMode == MapTileMode.Satellite ? Theme.TextLightColour : Theme.TextDarkColour;
                }
            }
        }
        
        /// <summary>
        /// This screen name is reported through IAnalyticsScreenViewProvider and is also sent with
        /// the filter event.
        /// </summary>
        public string ScreenName => "Home - Map";
    }
}
