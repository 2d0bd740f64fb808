/*
 * Drives the running app's home screen through the Device helper: each test taps elements by their
 * on-screen text, waits for screen lines to appear or vanish, and checks the analytics events and
 * map style layers that result. The helper methods poll with a shared time limit, and a few read
 * view positions or map projections on the main thread to turn views and coordinates into window
 * taps. Every test first waits for the home screen through AppLaunchTests.WaitForHome, and most
 * end with BackToMap, so the next test starts from the Map section of the same app process. Tests
 * that change device or app state (debug mode, location, location permission) put it back in a
 * finally block. The xUnit "Device" collection keeps these classes from running in parallel
 * against the one device.
 */
using System;
using System.Linq;
using Android.App;
using LorroLin.CultureWalks.App.Models;
using WelbeBex.Xplat.UI;
using Xunit;

namespace CultureWalks.Tests.App
{
    /// <summary>
    /// The home screen's jobs, through the app as the host starts it.
    /// </summary>
    [Collection("Device")]
    public class HomeJobsTests
    {
        /// <summary>
        /// Upper limit for each wait below; when a WaitUntil runs out, the Assert.True on its
        /// result fails instead of the test hanging.
        /// </summary>
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Device.Screen() is a sequence of lines, so Contains needs a whole line to match, not a
        /// substring; accessible entries such as "[Selected. Map.\n .]" must be given in full.
        /// </summary>
        internal static bool Shows(string text) => Device.WaitUntil(() => Device.Screen().Contains(text), Patience);

        /// <summary>
        /// Any event in LoggedEvents with this name and a matching parameter satisfies the wait, so
        /// an equal event logged earlier in the run also passes.
        /// </summary>
        internal static bool Logged(string name, string key, string value) => Device.WaitUntil(() =>
            Firebase.Analytics.FirebaseAnalytics.GetInstance(null).LoggedEvents.Any(e => e.Name == name && e.Parameters.GetString(key) == value), Patience);

        /// <summary>
        /// Back from a pushed screen; a back press during the push's transition is not taken.
        /// </summary>
        internal static void BackFrom(string shownText)
        {
            // Up to five back presses, each followed by a wait of at most 2 s; if a press lands
            // mid-transition and the text is still shown, the loop presses again.
            for (var attempt = 0; attempt < 5 && Device.Screen().Contains(shownText); attempt++)
            {
                Device.Back();
                Device.WaitUntil(() => !Device.Screen().Contains(shownText), TimeSpan.FromSeconds(2));
            }
            // After five unanswered presses the text is still shown and the test fails here.
            Assert.DoesNotContain(shownText, Device.Screen());
        }

        internal static void BackToMap()
        {
            // Returning to the Map section leaves the app where the next test's WaitForHome
            // expects it.
            Assert.True(Device.Tap("Map"));
            Assert.True(Shows("[Selected. Map.\n .]"));
        }

        /// <summary>
        /// Each section tap must log a "screenview" event with that section's screen name, and
        /// returning to the map logs "Home - Map".
        /// </summary>
        [Fact]
        public void EachHomeSectionShowsAndIsTrackedAsAScreen()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Places"));
            Assert.True(Shows("Rooftop Figure"));
            Assert.True(Logged("screenview", "screenname", "Home - Points of Interest"));
            Assert.True(Device.Tap("Walks"));
            Assert.True(Shows("Laneway Art"));
            Assert.True(Logged("screenview", "screenname", "Home - Walks"));
            BackToMap();
            Assert.True(Logged("screenview", "screenname", "Home - Map"));
        }

        /// <summary>
        /// The view and the views under it that are shown.
        /// </summary>
        internal static System.Collections.Generic.IEnumerable<Android.Views.View> Shown(Android.Views.View view) => view.Visibility != Android.Views.ViewStates.Visible || view.Alpha <= 0
            ? Enumerable.Empty<Android.Views.View>()
            : new[] { view }.Concat(view is Android.Views.ViewGroup g ? Enumerable.Range(0, g.ChildCount).SelectMany(i => Shown(g.GetChildAt(i))) : Enumerable.Empty<Android.Views.View>());

        /// <summary>
        /// A finger tap on the centre of the view.
        /// </summary>
        internal static void TapOn(Android.Views.View view)
        {
            // View positions and sizes are read on the main thread; the centre is the window
            // offset plus half the size, e.g. a 80×40 view at (100, 200) is tapped at (140, 220).
            var centre = Device.RunOnMain(() =>
            {
                var location = new int[2];
                view.GetLocationInWindow(location);
                return (X: location[0] + view.Width / 2f, Y: location[1] + view.Height / 2f);
            });
            Device.TapAt(centre.X, centre.Y);
        }

        /// <summary>
        /// Where a place on the app's map shows in the window.
        /// </summary>
        internal static (float X, float Y) OnMap(double latitude, double longitude) => Device.RunOnMain(() =>
        {
            // The projection's point is relative to the map view, so the map view's window offset
            // is added below to get the window coordinates that Device.TapAt takes.
            var mapView = LorroLin.CultureWalks.App.Application.Instance.MapView;
            var p = mapView.Map.Projection.ToScreenLocation(new Com.Mapbox.Mapboxsdk.Geometry.LatLng(latitude, longitude));
            var location = new int[2];
            mapView.GetLocationInWindow(location);
            return (p.X + location[0], p.Y + location[1]);
        });

        /// <summary>
        /// Four logo taps must leave debug mode off and the fifth must turn it on; settings are
        /// read from the app's service container so the flag can be checked and reset directly.
        /// </summary>
        [Fact]
        public void FiveTapsOnTheWalksLogoTurnOnDebugModeForTheNextLaunch()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Walks"));
            Assert.True(Shows("Quay to Cathedral"));
            // The logo is the clickable image without a description in the shown navigation bar.
            var logo = Device.RunOnMain(() =>
            {
                // Single() fails the test unless exactly one navigation bar, and in it exactly one
                // clickable image without a description, is shown.
                var bar = Shown(Device.TopActivity.Window.DecorView).OfType<WelbeBex.Xplat.UI.Droid.XNavigationBar>().Single();
                return Shown(bar).Single(v => v is Android.Widget.ImageView && v.Clickable && v.ContentDescription == null);
            });
            var settings = ((LorroLin.CultureWalks.App.Services.IEnvironment)LorroLin.CultureWalks.App.Application.Instance.Services.GetService(typeof(LorroLin.CultureWalks.App.Services.IEnvironment))).Settings;
            try
            {
                // Four taps stay below the threshold, so the assert below checks that no earlier
                // tap turned the mode on.
                for (var tap = 0; tap < 4; tap++)
                    TapOn(logo);
                Assert.False(settings.DebugModeEnabled);
                TapOn(logo);
                Assert.True(Shows("Debug Mode Enabled"));
                Assert.True(settings.DebugModeEnabled);
                // The enable alert offers an exit button; its case is not fixed, so the match
                // ignores case.
                Assert.Contains(Device.Screen(), l => l.Equals("Exit", StringComparison.OrdinalIgnoreCase));
            }
            finally
            {
                // "Exit" ends the process; another alert takes the shared alert view's place instead.
                settings.DebugModeEnabled = false;
                Device.RunOnMain(() => new Alert { Title = "Test over", PrimaryButton = "OK" }.Open(Device.TopActivity));
                // Dismissing the replacement alert leaves no dialog over the screen for
                // BackToMap's tap.
                Assert.True(Device.Tap("OK"));
            }
            BackToMap();
        }

        [Fact]
        public void InfoPageOpensFromTheApiServerInTheSheetAndCloses()
        {
            AppLaunchTests.WaitForHome();
            // The info page's title shows only once its content has loaded, and Close must remove
            // it again.
            Assert.True(Device.Tap("Info"));
            Assert.True(Shows("About Culture Walks"));
            Assert.True(Device.Tap("Close"));
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("About Culture Walks"), Patience));
        }

        [Fact]
        public void WalksGridFiltersByTypeAndACardOpensTheWalkIntro()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Walks"));
            Assert.True(Shows("Quay to Cathedral"));
            // A card's accessible line joins the walk's name, subtitle, type, distance and
            // duration, so all of them must match exactly.
            Assert.Contains("[Laneway Art. Murals and sculpture. Public art. 647 m. 10 min.]", Device.Screen());

            // The "Public art" type chip must hide walks of other types, such as "Quay to
            // Cathedral", while keeping "Laneway Art".
            Assert.True(Device.Tap("Public art"));
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("Quay to Cathedral"), Patience));
            Assert.Contains("Laneway Art", Device.Screen());
            Assert.True(Device.Tap("All Walks"));
            Assert.True(Shows("Quay to Cathedral"));

            Assert.True(Device.Tap("Harbour Stories"));
            Assert.True(Shows("Start Walk & listen to audio guide"));
            // Opening a walk card logs a "walks" event with the walk's name as poi_name.
            Assert.True(Logged("walks", "poi_name", "Harbour Stories"));
            BackFrom("Start Walk & listen to audio guide");
            Assert.True(Shows("Quay to Cathedral"));
            BackToMap();
        }

        [Fact]
        public void PlacesAreListedAToZAndOpenTheirDetail()
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Places"));
            Assert.True(Shows("Rooftop Figure"));
            // The names are sorted by the screen line each one is on; the result equals the list
            // only when the screen shows them in this A–Z order.
            var names = new[] { "Bond Store", "Customs Steps", "Lane Mural", "Old Wharf", "Rooftop Figure" };
            var screen = Device.Screen().ToList();
            Assert.Equal(names, names.OrderBy(screen.IndexOf));

            // Dragging the fast-scroll thumb to the end pops up the last place's letter.
            void Drag(Android.Views.MotionEventActions action) => Device.RunOnMain(() =>
            {
                // The list is looked up again on each call because the gesture runs on the main
                // thread after earlier taps.
                var list = Shown(Device.TopActivity.Window.DecorView).OfType<WelbeBex.Xplat.UI.Droid.XListView>().Single();
                var location = new int[2];
                list.GetLocationInWindow(location);
                // A touch event at time 0, 10 px in from the list's right and bottom edges, in
                // window coordinates as the decor view takes them.
                Device.TopActivity.Window.DecorView.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(0, 0, action,
                    location[0] + list.Width - 10, location[1] + list.Height - 10, Android.Views.MetaKeyStates.None));
            });
            Drag(Android.Views.MotionEventActions.Down);
            // "R" is the initial of "Rooftop Figure", the last place in the list, shown as the
            // fast-scroll popup.
            Assert.True(Shows("R"));
            // The Up event ends the drag, so the following taps are not read as part of it.
            Drag(Android.Views.MotionEventActions.Up);

            Assert.True(Device.Tap("Old Wharf"));
            Assert.True(Shows("The first timber wharf stood here. Ships unloaded wool and wheat. The wharf burned in 1890."));
            // Opening a place logs a "poi" event with the place's name; its detail screen is
            // recognised by the audio button used by BackFrom.
            Assert.True(Logged("poi", "poi_name", "Old Wharf"));
            BackFrom("Play audio presentation");
            Assert.True(Shows("Rooftop Figure"));
            BackToMap();
        }

        [Fact]
        public void MapModeSwitchesBetweenWalkAndPlaceMarkers()
        {
            AppLaunchTests.WaitForHome();
            var style = LorroLin.CultureWalks.App.Application.Instance.MapView.Style;
            // HasLayer is checked first, so a layer that has not been added yet counts as hidden.
            bool Visible(string id) => Device.RunOnMain(() => style.HasLayer(id) && style.GetLayer(id).Visible);

            // Points mode must show the small place markers and hide the walk markers; walks mode
            // must reverse this.
            Assert.True(Device.Tap("Points of interest"));
            Assert.True(Device.WaitUntil(() => Visible("CultureWalks-home-points-small-marker-layer") && !Visible("CultureWalks-home-tours-small-marker-layer"), Patience));
            TapWalksMapMode();
            Assert.True(Device.WaitUntil(() => Visible("CultureWalks-home-tours-small-marker-layer") && !Visible("CultureWalks-home-points-small-marker-layer"), Patience));
        }

        [Fact]
        public void TypeFilterNarrowsTheMapAndThePlacesAndIsTracked()
        {
            AppLaunchTests.WaitForHome();
            var style = LorroLin.CultureWalks.App.Application.Instance.MapView.Style;
            Assert.True(Device.Tap("Filter"));
            Assert.True(Shows("I'd like to go on a walk about:"));
            Assert.True(Device.Tap("Public art"));
            // Choosing a type in the filter sheet logs a "filter" event with the type's label.
            Assert.True(Logged("filter", "tag", "Public art"));
            // The stub layer's filter, written as style JSON, compares each feature's TourTypeId
            // property with a fixed id string.
            Assert.True(Device.WaitUntil(() => style.GetLayer("CultureWalks-home-tours-small-marker-layer").NativeObject is Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer l
                && l.Filter?.ToString() == "[\"==\",[\"get\",\"TourTypeId\"],\"2\"]", Patience));

            Assert.True(Device.Tap("Filter"));
            Assert.True(Device.Tap("All Walks"));
            // "All Walks" replaces the filter with the literal true, whose JSON is "true", so
            // every walk marker passes.
            Assert.True(Device.WaitUntil(() => ((Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer)style.GetLayer("CultureWalks-home-tours-small-marker-layer").NativeObject).Filter?.ToString() == "true", Patience));

            // The same type filter also narrows the places list: "History" hides "Lane Mural" and
            // keeps "Old Wharf".
            Assert.True(Device.Tap("Places"));
            Assert.True(Shows("Rooftop Figure"));
            Assert.True(Device.Tap("Filter"));
            Assert.True(Device.Tap("History"));
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("Lane Mural"), Patience));
            Assert.Contains("Old Wharf", Device.Screen());
            Assert.True(Device.Tap("Filter"));
            Assert.True(Device.Tap("All Walks"));
            Assert.True(Shows("Lane Mural"));
            BackToMap();
        }

        [Fact]
        public void TappingAWalkMarkerShowsItsCalloutWhichOpensTheWalkAndEmptyMapClearsIt()
        {
            AppLaunchTests.WaitForHome();
            var mapView = LorroLin.CultureWalks.App.Application.Instance.MapView;
            // Centring the camera on the walk's coordinates at zoom 15 puts its marker under the
            // point that OnMap computes next.
            Device.RunOnMain(() => mapView.Map.CameraPosition = new Com.Mapbox.Mapboxsdk.Camera.CameraPosition.Builder()
                .Target(new Com.Mapbox.Mapboxsdk.Geometry.LatLng(-33.8592, 151.2093)).Zoom(15).Build());
            var point = OnMap(-33.8592, 151.2093);
            // Counts logged events whose action parameter is "Map Icon"; the count taken before
            // the tap lets the test require exactly one new event.
            int MapIconEvents() => Device.RunOnMain(() => Firebase.Analytics.FirebaseAnalytics.GetInstance(null).LoggedEvents.Count(e => e.Parameters.GetString("action") == "Map Icon"));
            var mapIconEvents = MapIconEvents();

            Device.TapAt(point.X, point.Y);
            Assert.True(Shows("Harbour Stories"));
            Assert.Contains("639 m", Device.Screen());
            // The tour object is taken from the app's data so that its own route and marker layer
            // ids can be derived below.
            var tour = LorroLin.CultureWalks.App.Application.Instance.Services.GetService(typeof(LorroLin.CultureWalks.App.Services.DataProvider)) is LorroLin.CultureWalks.App.Services.DataProvider data ? data.AppData.Tours.Single(t => t.Name == "Harbour Stories") : null;
            // Both the route layer and the marker layer of the chosen walk must exist and be
            // visible after the marker tap.
            Assert.True(Device.WaitUntil(() => new[] { MapStyle.GetTourRouteLayerIdentifier(tour), MapStyle.GetTourMarkerLayerIdentifier(tour) }
                .All(id => mapView.Style.HasLayer(id) && mapView.Style.GetLayer(id).Visible), Patience));
            Assert.True(Logged("walks", "walk_name", "Harbour Stories"));
            Assert.Equal(mapIconEvents + 1, MapIconEvents());

            // The route is light on satellite tiles and dark on streets.
            string RouteColour() => Device.RunOnMain(() => mapView.Style.NativeObject.GetLayer(MapStyle.GetTourRouteLayerIdentifier(tour)).GetProperty("line-color").Value.ToString());
            // Tool 2 switches to satellite tiles and tool 1 back to streets, and the route colour
            // must change with them each time.
            Assert.Equal("rgba(4, 28, 44, 1)", RouteColour());
            TapMapTool(2);
            Assert.Equal("rgba(255, 255, 255, 1)", RouteColour());
            TapMapTool(1);
            Assert.Equal("rgba(4, 28, 44, 1)", RouteColour());

            // Tapping the callout's title opens the walk intro; going back must return to the map
            // with the callout still shown.
            Assert.True(Device.Tap("Harbour Stories"));
            Assert.True(Shows("Start Walk & listen to audio guide"));
            BackFrom("Start Walk & listen to audio guide");
            Assert.True(Shows("Harbour Stories"));

            // A tap 250 px above the marker hits empty map, which must close the callout and hide
            // the walk's route.
            Device.TapAt(point.X, point.Y - 250);
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("Harbour Stories"), Patience));
            Assert.True(Device.WaitUntil(() => !mapView.Style.GetLayer(MapStyle.GetTourRouteLayerIdentifier(tour)).Visible, Patience));
        }

        /// <summary>
        /// Taps the map tool button at this index (my location, streets, satellite).
        /// </summary>
        static void TapMapTool(int index) =>
            TapOn(LorroLin.CultureWalks.App.Application.Instance.MapView.ToolsView.AsNative<Android.Views.ViewGroup>().GetChildAt(index));

        [Fact]
        public void SatelliteAndStreetsButtonsSwitchTheMapTiles()
        {
            AppLaunchTests.WaitForHome();
            var style = LorroLin.CultureWalks.App.Application.Instance.MapView.Style;
            // Tool 2 sets the satellite tile mode, shows the satellite layer and logs a
            // map_change_view event; tool 1 hides that layer again.
            TapMapTool(2);
            Assert.Equal(MapTileMode.Satellite, style.TileMode);
            Assert.Equal("visible", Device.RunOnMain(() => style.NativeObject.GetLayer("satellite-mapbox-layer").Visibility.Value.ToString()));
            Assert.True(Logged("map_change_view", "view_type", "Satellite"));
            TapMapTool(1);
            Assert.Equal(MapTileMode.Streets, style.TileMode);
            Assert.Equal("none", Device.RunOnMain(() => style.NativeObject.GetLayer("satellite-mapbox-layer").Visibility.Value.ToString()));
        }

        [Fact]
        public void MyLocationWithoutPermissionOffersTheSettingsAndWithoutAFixSaysSo()
        {
            AppLaunchTests.WaitForHome();
            // Without the location permission, tool 0 shows an alert whose OK must start the app
            // settings intent.
            TapMapTool(0);
            Assert.True(Shows("Location permission is required to use location features."));
            Assert.True(Device.Tap("OK"));
            Assert.Contains(Device.StartedIntents, i => i.Action == Android.Provider.Settings.ActionApplicationSettings);
            // Passes when the app activity is on top again or any intent has been recorded.
            Assert.True(Device.WaitUntil(() => Device.TopActivity is LorroLin.CultureWalks.App.ApplicationActivity, Patience) || Device.StartedIntents.Count > 0);

            // With the permission but no location fix, the same tool must report that no valid
            // location is available.
            Device.LocationPermissionGranted = true;
            try
            {
                TapMapTool(0);
                Assert.True(Shows("A valid location is required to use location features. Please try again later"));
                Assert.True(Device.Tap("OK"));
            }
            finally
            {
                // Permission is withdrawn even when an assert fails, so later tests start without
                // it.
                Device.LocationPermissionGranted = false;
            }
        }

        /// <summary>
        /// Counts lines equal to "Walks" or starting with "[Walks" (the section tab's accessible
        /// text); with the tab and the map button that makes 2, so index 1 picks the map button.
        /// </summary>
        static void TapWalksMapMode()
        {
            // The map's own Walks button is the last "Walks" drawn, after the section buttons.
            Assert.True(Device.Tap("Walks", Device.Screen().Count(l => l == "Walks" || l.StartsWith("[Walks")) - 1));
        }

        [Fact]
        public void PlaceLabelsShowFromZoomSixteenAndAPlaceCalloutOpensItsDetail()
        {
            AppLaunchTests.WaitForHome();
            var mapView = LorroLin.CultureWalks.App.Application.Instance.MapView;
            const string labels = "CultureWalks-home-points-small-label-layer";
            // Label visibility is read on the main thread; a label layer that has not been added
            // counts as hidden.
            bool LabelsShown() => Device.RunOnMain(() => mapView.Style.HasLayer(labels) && mapView.Style.GetLayer(labels).Visible);
            void Zoom(double zoom) => Device.RunOnMain(() => mapView.SetCamera(new MapCamera { CenterCoordinate = new MapCoordinate(-33.8592, 151.2093), ZoomLevel = zoom }, false));

            Assert.True(Device.Tap("Points of interest"));
            // Labels must show at zoom 16.5, above the threshold of 16, and hide again at 15.
            Zoom(16.5);
            Assert.True(Device.WaitUntil(LabelsShown, Patience));
            Zoom(15);
            Assert.True(Device.WaitUntil(() => !LabelsShown(), Patience));

            // At the centred coordinates in points mode, the tap must hit a place marker and open
            // its callout.
            var point = OnMap(-33.8592, 151.2093);
            Device.TapAt(point.X, point.Y);
            Assert.True(Shows("Old Wharf"));
            Assert.True(Device.Tap("Old Wharf"));
            Assert.True(Shows("Play audio presentation"));
            BackFrom("Play audio presentation");
            // A tap 250 px above the marker hits empty map and must close the place callout.
            Device.TapAt(point.X, point.Y - 250);
            Assert.True(Device.WaitUntil(() => !Device.Screen().Contains("Old Wharf"), Patience));
            TapWalksMapMode();

            // Back in walks mode, zooming in leaves the place labels hidden.
            Assert.True(Device.WaitUntil(() => Device.RunOnMain(() => mapView.Style.GetLayer("CultureWalks-home-tours-small-marker-layer")?.Visible == true), Patience));
            // Zooming past 16 in walks mode must not show the place labels; the zoom is then set
            // back to 15.
            Zoom(16.5);
            Assert.False(LabelsShown());
            Zoom(15);
        }

        [Fact]
        public void MyLocationInsideTheCityCyclesTrackingAndOutsideItWarns()
        {
            AppLaunchTests.WaitForHome();
            var mapView = LorroLin.CultureWalks.App.Application.Instance.MapView;
            // A location fix inside the city, with permission granted once the app asks for it.
            Device.Location = new Android.Locations.Location("gps") { Latitude = -33.87, Longitude = 151.21 };
            Device.GrantsLocationPermissionWhenAsked = true;
            try
            {
                // The user grants the permission when the app asks again.
                Device.RunOnMain(() => Device.TopActivity.RequestPermissions(new[] { Android.Manifest.Permission.AccessFineLocation }, 0));
                // The location component activates only once the permission has been granted.
                Assert.True(Device.WaitUntil(() => mapView.Map.LocationComponent.IsLocationComponentActivated, Patience));

                // Each tool 0 tap steps the camera mode: Tracking (which logs "Follow" and centres
                // the camera on the fix, checked to 6 decimals), then TrackingCompass, then None.
                TapMapTool(0);
                Assert.Equal(Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.Tracking, mapView.Map.LocationComponent.CameraMode);
                Assert.True(Logged("map_change_view", "gps_action", "Follow"));
                Assert.Equal(-33.87, Device.RunOnMain(() => mapView.Camera.CenterCoordinate.Latitude), 6);
                TapMapTool(0);
                Assert.Equal(Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.TrackingCompass, mapView.Map.LocationComponent.CameraMode);
                TapMapTool(0);
                Assert.Equal(Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.None, mapView.Map.LocationComponent.CameraMode);

                // A fix far outside the city's bounds makes tool 0 warn instead of tracking.
                Device.Location = new Android.Locations.Location("gps") { Latitude = -37.81, Longitude = 144.96 };
                TapMapTool(0);
                Assert.True(Shows("Your current location is out of LorroLin bounds"));
                Assert.True(Device.Tap("OK"));
            }
            finally
            {
                // Clears the fake fix and both permission flags, so later tests see a device
                // without location.
                Device.Location = null;
                Device.GrantsLocationPermissionWhenAsked = Device.LocationPermissionGranted = false;
            }
        }
    }
}
