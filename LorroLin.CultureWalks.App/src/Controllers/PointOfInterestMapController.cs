/*
 * Shows a single point of interest on its own map that fills the controller's native view. The
 * shared load step creates the MapView, the native load step attaches it, and once loading
 * finishes the map is initialised asynchronously and centred on the point at zoom 17. After a
 * further short delay, the map gets a one-point GeoJSON source, the point's large marker image and
 * a symbol layer that draws it. The analytics screen name carries the point's name.
 */
using System;
using System.Threading.Tasks;

using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Views;

using WelbeBex.Graphics;
using WelbeBex.Xplat;
using WelbeBex.Xplat.UI;

using AndroidGraphics = Android.Graphics;
using AndroidViews = Android.Views;

namespace LorroLin.CultureWalks.App.Controllers
{
    class PointOfInterestMapController : ViewController, IAnalyticsScreenViewProvider
    {

        /// <summary>
        /// Expects MapView to have been created by OnViewLoadedShared, because it is cast and
        /// stretched to fill the native view group here.
        /// </summary>
        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            ((AndroidViews.ViewGroup)View).AddView((AndroidViews.View)MapView, AndroidViews.ViewGroup.LayoutParams.MatchParent, AndroidViews.ViewGroup.LayoutParams.MatchParent);
        }

        public PointOfInterestMapController(PointOfInterest pointOfInterest)
        {
            PointOfInterest = pointOfInterest;
        }

        public override bool NavigationBarIsTranslucent => false;
        public override bool NavigationBarHasLightContent => false;
        public override Colour NavigationBarBackgroundColour => Theme.MainBackgroundColour;

        private PointOfInterest PointOfInterest { get; }

        private MapView MapView { get; set; }

        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            View.BackgroundColour = Theme.MainBackgroundColour;

            MapView = new MapView(Theme.MapboxStyleUri);
        }

        public override void OnAfterViewLoadedShared()
        {
            base.OnAfterViewLoadedShared();

            // The returned task is not awaited, so this lifecycle call returns before the map is
            // ready.
            InitialiseMapViewAsync();
        }

        private async Task InitialiseMapViewAsync()
        {
            await MapView.InitialiseAsync();

            // Only the bottom edge is inset, by the window's bottom safe area, so the centred
            // point sits clear of it.
            MapView.ContentInsets = new EdgeInsets<float>
            {
                Bottom = Environment.WindowSafeAreaInsets.Bottom
            };

            MapCoordinate pointCoordinate = new MapCoordinate(PointOfInterest.Latitude, PointOfInterest.Longitude);

            // The camera is read, changed and assigned back so the new centre and zoom go through
            // the Camera setter.
            MapCamera camera = MapView.Camera;
            camera.CenterCoordinate = pointCoordinate;
            camera.ZoomLevel = 17;
            MapView.Camera = camera;

            // Runs 0.3 seconds later; the source, image and layer identifiers are fixed strings,
            // while the point feature's id includes the point's Id.
            Async.DoAfter(0.3, async () =>
            {
                MapPoint point = new MapPoint($"point-{PointOfInterest.Id}", pointCoordinate);
                MapGeoJsonSource poisSource = new MapGeoJsonSource("point-detail-map-source", point);
                MapView.Style.AddSource(poisSource);

                string pointMarkerId = "point-detail-map-image";
                WelbeBex.Xplat.UI.Image pointMarker = await Images.LoadLargePointOfInterestMarkerAsync(PointOfInterest);
                MapView.Style.AddImage(pointMarkerId, (AndroidGraphics.Bitmap)pointMarker);

                // The icon is shifted 40 units up, measured in screen space rather than map space,
                // and the layer is added at index int.MaxValue.
                MapSymbolLayer poisSymbolLayer = new MapSymbolLayer("point-detail-map-layer", poisSource)
                {
                    IconImageIdentifier = pointMarkerId,
                    IconTranslation = new XPointF(0, -40),
                    IconTranslationAnchor = MapIconTranslationAnchor.ViewPort
                };
                MapView.Style.AddLayer(poisSymbolLayer, int.MaxValue);
            });
        }

        /// <summary>
        /// For example, a point named "Old Mill" gives "Point of Interest Map Detail - Old Mill".
        /// </summary>
        public string ScreenName => "Point of Interest Map Detail - " + PointOfInterest.Name;
    }
}
