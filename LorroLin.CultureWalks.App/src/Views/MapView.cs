/*
 * Wraps the Mapbox native map view as the app's map control. It forwards the host activity's
 * lifecycle events to the native view, overlays a column of tool buttons (user location, streets
 * layer, satellite layer), and exposes the camera, content insets and user location as app model
 * types. InitialiseAsync requests the map and waits on a latch: OnMapReady stores Map and sets the
 * style, and OnStyleLoaded stores Style and releases the latch. Only then does it turn on location
 * and the click and camera-move handlers. Map clicks are filtered to the app's own features and
 * raised through MapActioned, and camera moves raise CameraChanged. Touches on the tool buttons
 * are hit-tested by hand in OnTouchEvent before the map sees them.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace LorroLin.CultureWalks.App.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Locations;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;
    
    using AndroidX.Core.Content;

    using Com.Mapbox.Android.Core.Permissions;
    using Com.Mapbox.Android.Core.Location;
    using Com.Mapbox.Geojson;
    using Com.Mapbox.Mapboxsdk.Camera;
    using Com.Mapbox.Mapboxsdk.Maps;
    using Com.Mapbox.Mapboxsdk.Maps.Widgets;

    using Microsoft.Extensions.Hosting;

    using Microsoft.Extensions.Logging;

    using WelbeBex.Xplat.UI;
    using WelbeBex.Xplat.UI.Droid;

    using View = Android.Views.View;
    using Colour = WelbeBex.Xplat.UI.Colour;

    using LorroLin.CultureWalks.App.Support;
    using LorroLin.CultureWalks.App.Services;
    using LorroLin.CultureWalks.App.Models;

    using Com.Mapbox.Mapboxsdk.Location;

    using MapFeature = LorroLin.CultureWalks.App.Models.MapFeature;
    using MapCoordinate = LorroLin.CultureWalks.App.Models.MapCoordinate;
    using LorroLin.CultureWalks.App.Services;
    using System.Threading;

    /// <summary>
    /// Implements the Mapbox callback interfaces itself, so the same instance is passed to
    /// GetMapAsync, SetStyle, AddOnMapClickListener, the tracking-changed listener and the
    /// PermissionsManager.
    /// </summary>
    internal class MapView : Com.Mapbox.Mapboxsdk.Maps.MapView, IOnMapReadyCallback, MapboxMap.IOnMapClickListener, IOnCameraTrackingChangedListener, Style.IOnStyleLoaded, IPermissionsListener
    {
        #region Subtypes

        /// <summary>
        /// Carries the app feature models found under one map click. The array is empty, not null,
        /// when nothing matching was hit, because OnMapClick always raises the event.
        /// </summary>
        public class MapActionedEventArgs : EventArgs
        {
            public MapActionedEventArgs(MapFeature[] features)
            {
                Features = features;
            }

            public MapFeature[] Features { get;}
        }

        #endregion

        #region Fields

        /// <summary>
        /// Only assigned in EnableUserLocation when location permission is not yet granted.
        /// OnRequestPermissionsResult forwards the activity's result to it, and it reports back
        /// through OnPermissionResult.
        /// </summary>
        private PermissionsManager permissionsManager;
        /// <summary>
        /// Count of one that InitialiseAsync waits on and OnStyleLoaded releases.
        /// </summary>
        private readonly CountdownEvent initLatch = new CountdownEvent(1);

        /// <summary>
        /// The tool button that received the last Down inside its bounds. An Up only runs a handler
        /// when it lands on this same view, which stops a drag that started elsewhere from
        /// triggering a button.
        /// </summary>
        private View touchDownView;

        #endregion

        #region Constants

        /// <summary>
        /// Tool sizes are in dp and converted with dp() at layout time. The height 131 fits the
        /// column: location button at 0–40, a 10 gap, streets at 50–90, a 1 gap, and satellite at
        /// 91–131.
        /// </summary>
        public const int ToolsMargin = 10;

        private const int ToolsSeparator = 1;
        public const int ToolsWidth = 40;
        public const int ToolsHeight = 131;

        private const float IconColourInactiveAlpha = 0.5f;

        #endregion

        #region Initialisation

        /// <summary>
        /// BindDependencies runs first because ConfigureViews below reads Images. The native map
        /// view does not receive activity callbacks on its own, so each activity lifecycle event is
        /// relayed to the matching MapView method.
        /// </summary>
        public MapView(Uri initialStyleUri) : base(Application.Instance.Activity)
        {
            // Use Extension method to resolve dependencies
            this.BindDependencies();
            // Store InitialStyleUri value
            InitialStyleUri = initialStyleUri;
            // Store Activity instance
            var activity = Application.Instance.Activity;
            
            // Passes the saved-state bundle so the native view can restore its state.
            activity.Create += (_, e) =>
            {
                // Call OnCreate on Native MapView
                OnCreate(e.InstanceState);
            };

            activity.Start += (_, _) =>
            {
                // Call OnStart on Native MapView
                OnStart();
            };

            activity.Resume += (_, _) =>
            {
                // Call OnResume on Native MapView
                OnResume();
            };
            
            activity.Pause += (_, _) =>
            {
                // Call OnPause on Native MapView
                OnPause();
            };

            activity.Stop += (_, _) =>
            {
                // Call OnStop on Native MapView
                OnStop();
            };
            
            // Lets the native view write its state into the bundle that Create later hands back.
            activity.SaveInstanceState += (_, e) =>
            {
                // Call OnSaveInstanceState on Native MapView
                OnSaveInstanceState(e.InstanceState);
            };

            activity.LowMemory += (_, _) =>
            {
                // Call OnLowMemory on Native MapView
                OnLowMemory();
            };

            activity.Destroy += (_, _) =>
            {
                // Call OnDestroy on Native MapView
                OnDestroy();
            };

            // Permission results reach the activity, not this view, so they are routed on to the
            // PermissionsManager.
            activity.RequestPermissionsResult += OnRequestPermissionsResult;

            // Configure Views
            ConfigureViews();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The injected properties stay null until BindDependencies fills them in the constructor.
        /// </summary>
        [Inject]
        private ILogger Log { get; set; }

        [Inject]
        private IEnvironment Environment { get; set; }

        [Inject]
        private ITheme Theme { get; set; }

        [Inject]
        private DataProvider Data { get; set; }

        [Inject]
        private IImageService Images { get; set; }

        [Inject]
        private IAnalyticsService Analytics { get; set; }

        /// <summary>
        /// Style URI applied in OnMapReady.
        /// </summary>
        private Uri InitialStyleUri { get; }

        /// <summary>
        /// Assigned in OnStyleLoaded. The layer handlers set TileMode on it, so it must be loaded
        /// before those buttons are used.
        /// </summary>
        public MapStyle Style { get; private set; }

        /// <summary>
        /// Null until the end of OnMapReady. Camera, ContentInsets, UserLocation and the handlers
        /// all dereference it.
        /// </summary>
        public MapboxMap Map { get; set; }

        public IView ToolsView { get; private set; }
        private IImageButton UserLocationButton { get; set; }
        private IImageButton StreetsLayerButton { get; set; }
        private IImageButton SatelliteLayerButton { get; set; }

        /// <summary>
        /// A new icon is requested each time this is read. The selected layer button shows it as
        /// is, while the other shows a copy tinted to half-alpha white.
        /// </summary>
        private Image StreetsLayerButtonImage => Images.GetIcon("map-layer-streets", new Size(ToolsWidth, ToolsWidth), 24, Colour.White);
        private Image SatelliteLayerButtonImage => Images.GetIcon("map-layer-satellite", new Size(ToolsWidth, ToolsWidth), 24, Colour.White);
        
        /// <summary>
        /// The getter converts the native CameraPosition through a cast to MapCamera. The setter
        /// moves the camera without animation.
        /// </summary>
        public LorroLin.CultureWalks.App.Models.MapCamera Camera
        {
            get => (MapCamera)Map.CameraPosition;
            set => SetCamera(value, false);
        }

        /// <summary>
        /// Reports padding in dp by dividing pixels by screen density. For example, 60 px of top
        /// padding at density 3 gives a Top of 20. The setter applies the change without animation.
        /// </summary>
        public EdgeInsets<float> ContentInsets
        {
            get
            {
                // CameraPosition.getPadding returns a double list of [left, top, right, bottom] in absolute pixels, so convert and return as a EdgeInset
                var screenPaddings = Map.CameraPosition.Padding;
                var screenDensity = Environment.ScreenDensity;
                var contentInsets = new EdgeInsets<float>
                {
                    Left = (float)screenPaddings[0] / screenDensity,
                    Top = (float)screenPaddings[1] / screenDensity,
                    Right = (float)screenPaddings[2] / screenDensity,
                    Bottom = (float)screenPaddings[3] / screenDensity
                };
                return contentInsets;
            }
            set => SetContentInsets(value, false);
        }

        /// <summary>
        /// Null when the location component was never activated (no permission) or has no fix yet.
        /// </summary>
        public MapCoordinate UserLocation
        {
            get
            {
                // Deconstruct mapbox LastKnownLocation and convert into a MapCoordinate
                var lastKnowLocation = Map.LocationComponent.IsLocationComponentActivated ? Map.LocationComponent.LastKnownLocation : null;
                if (lastKnowLocation == null) return null;
                return new MapCoordinate(lastKnowLocation.Latitude, lastKnowLocation.Longitude);
            }
        }

        /// <summary>
        /// Checks only fine location. A permission not yet requested also reads as denied here, so
        /// UserLocation is checked first by the button handler.
        /// </summary>
        public bool UserLocationPermissionDenied
        {
            get
            {
                return ContextCompat.CheckSelfPermission(Context, Android.Manifest.Permission.AccessFineLocation) == Permission.Denied;
            }
        }

        public event EventHandler CameraChanged;
        public event EventHandler<MapActionedEventArgs> MapActioned;

        /// <summary>
        /// Builds the platform-neutral tool views, then lays them out natively. Streets starts as
        /// the selected layer, which is why only the satellite icon is tinted.
        /// </summary>
        private void ConfigureViews()
        {
            // Tools view
            ToolsView = this.CreateView<IContainerView>(v =>
            {
            });

            // User Location button
            UserLocationButton = this.CreateView<IImageButton>(v =>
            {
                v.BackgroundColour = Colour.Black.WithAlpha(0.4);
                v.SetCornerRadius(20f);
                v.Image = Images.GetIcon("map-user-location", new Size(ToolsWidth, ToolsWidth), 24, Colour.White);
                v.Actioned += OnUserLocationButtonActioned;
            });

            // Streets Layer button
            StreetsLayerButton = this.CreateView<IImageButton>(v =>
            {
                v.BackgroundColour = Colour.Black.WithAlpha(0.4);
                v.SetCornerRadius(20f);
                v.Image = StreetsLayerButtonImage;
                v.Actioned += OnStreetsLayerButtonActioned;
            });

            // Satellite Layer button
            SatelliteLayerButton = this.CreateView<IImageButton>(v =>
            {
                v.BackgroundColour = Colour.Black.WithAlpha(0.4);
                v.SetCornerRadius(20f);
                v.Image = SatelliteLayerButtonImage.TintedImage(Colour.White.WithAlpha(0.5));
                v.Actioned += OnSatelliteLayerButtonActioned;
            });

            // Configure platform-specific properties
            ConfigureViewsNative();
        }

        #endregion

        #region Methods

        /// <summary>
        /// GetMapAsync leads to OnMapReady, then SetStyle, then OnStyleLoaded, which releases the
        /// latch. Waiting on a pool thread keeps the calling thread free to deliver those map
        /// callbacks. Everything after the wait assumes Map and its style are loaded.
        /// </summary>
        public async Task InitialiseAsync()
        {
            Log.Info("Initialising MapView...");

            GetMapAsync(this);

            await Task.Run(() => initLatch.Wait());

            Log.Info("MapView initialised.");

            // Location activation builds its options from Map.Style, so this has to come after the
            // style has loaded.
            EnableUserLocation();

            Map.AddOnMapClickListener(this);

            // Logs the zoom to two decimals on every camera move and raises CameraChanged.
            Map.CameraMove += (s, e ) =>
            {
                Log.Debug("Zoom: " + Map.CameraPosition.Zoom.ToString("0.00"));

                CameraChanged?.Invoke(this, EventArgs.Empty);
            };
        }
        
        /// <summary>
        /// Adds the tools container to this view, right-aligned, 40 by 131 dp, and stacks the three
        /// buttons inside it by top margin.
        /// </summary>
        private void ConfigureViewsNative()
        {
            // Tools
            ToolsView.AsNative<XContainerView>(v =>
            {
                this.AddView(v, ToolsWidth.dp(), ToolsHeight.dp(), config =>
                {
                    config.Gravity = GravityFlags.Right;
                    config.RightMargin = ToolsMargin.dp();
                });

                UserLocationButton.AsNative<XImageButton>(button =>
                {
                    v.AddView(button, ToolsWidth.dp(), ToolsWidth.dp(), config =>
                    {
                    });
                });
                
                StreetsLayerButton.AsNative<XImageButton>(button =>
                {
                    // Round the top corners
                    button.OutlineProvider = new LayerButtonOutlineProvider(((RoundRectOutlineProvider)button.OutlineProvider).CornerRadius, false);
                    v.AddView(button, ToolsWidth.dp(), ToolsWidth.dp(), config =>
                    {
                        // 40 + 10 = 50 dp, leaving the location button and a gap above.
                        config.TopMargin = ToolsWidth.dp() + ToolsMargin.dp();
                    });
                });
                
                SatelliteLayerButton.AsNative<XImageButton>(button =>
                {
                    // Round the bottom corners
                    button.OutlineProvider = new LayerButtonOutlineProvider(((RoundRectOutlineProvider)button.OutlineProvider).CornerRadius, true);
                    v.AddView(button, ToolsWidth.dp(), ToolsWidth.dp(), config =>
                    {
                        // 131 − 40 = 91 dp, so the button sits flush with the container's bottom
                        // edge.
                        config.TopMargin = ToolsHeight.dp() - ToolsWidth.dp();
                    });
                });
            });
            // Hides this view and all its children from accessibility services.
            ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
        }

        /// <summary>
        /// With permission, activates the location component on the loaded style with camera mode
        /// None, so the map does not follow the user until the button is pressed. It also listens
        /// for tracking changes so the button icon stays in step. Without permission, it starts a
        /// request whose grant calls this method again through OnPermissionResult.
        /// </summary>
        private void EnableUserLocation()
        {
            if (PermissionsManager.AreLocationPermissionsGranted(Context))
            {
                var locationComponentActivationOptions = new LocationComponentActivationOptions.Builder(Context, Map.Style).Build();
                var locationComponent = Map.LocationComponent;
                locationComponent.ActivateLocationComponent(locationComponentActivationOptions);
                locationComponent.LocationComponentEnabled = true;
                locationComponent.CameraMode = Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.None;
                locationComponent.RenderMode = Com.Mapbox.Mapboxsdk.Location.Modes.RenderMode.Normal;
                locationComponent.AddOnCameraTrackingChangedListener(this);
            }
            else
            {
                permissionsManager = new PermissionsManager(this);
                permissionsManager.RequestLocationPermissions(Context as Android.App.Activity);
            }
        }

        /// <summary>
        /// Cycles the camera through None, then Tracking, then TrackingCompass, then back to None.
        /// Any other current mode is left unchanged and is logged with an empty gps_action.
        /// </summary>
        private void SetTrackingModeNative()
        {
            string viewAction = "";
            switch (Map.LocationComponent.CameraMode)
            {
                case Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.None:
                    Map.LocationComponent.CameraMode = Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.Tracking;
                    viewAction = "Follow";
                    break;
                case Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.Tracking:
                    Map.LocationComponent.CameraMode = Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.TrackingCompass;
                    viewAction = "Follow With Heading";
                    break;
                case Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.TrackingCompass:
                    Map.LocationComponent.CameraMode = Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.None;
                    viewAction = "None";
                    break;
            }

            Analytics.TrackEvents(new AnalyticsEvent(
                    AnalyticsEventType.MapChangeView,
                    new Dictionary<string, string>
                    {
                        { "action", "Change View" },
                        { "gps_action", viewAction },
                        { "screenname", "Map" },
                        { "screenclass", GetType().Name }
                    }
            ));
        }

        private void OnRequestPermissionsResult(object sender, ApplicationActivity.RequestPermissionsResultEventArgs e)
        {
            // Mapbox expects grant results as plain ints, so the enum values are cast.
            permissionsManager.OnRequestPermissionsResult(e.RequestCode, e.Permissions, e.GrantResults.Select(i => (int)i).ToArray());
        }

        /// <summary>
        /// Before each measure pass, shrinks the compass to a 40 dp square so it fits beside the
        /// tools, and sets every ImageView child to 0.6 alpha. Changing LayoutParameters here takes
        /// effect in the base measure that follows.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                // Reposition Compass
                if (child is CompassView)
                {
                    // Need to reduce height and width to fit the rest of the control buttons
                    if (child.LayoutParameters is ViewGroup.MarginLayoutParams compassLayoutParameters)
                    {
                        compassLayoutParameters.Width = compassLayoutParameters.Height = ToolsWidth.dp();
                        child.LayoutParameters = compassLayoutParameters;
                    }
                }
                else if (child is ImageView imageLayer)
                {
                    // Reduce layer opacity
                    child.Alpha = 0.6f;
                }
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
        
        /// <summary>
        /// Hit-tests the three tool buttons first, comparing the event's raw coordinates with each
        /// button's window position. Otherwise a press could pass through to the compass or the map
        /// underneath.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var position = new[] { 0, 0 };
            var buttons = new[] {
                UserLocationButton.AsNative<View>(),
                StreetsLayerButton.AsNative<View>(),
                SatelliteLayerButton.AsNative<View>()
            };
            
            foreach (var button in buttons)
            {
                button.GetLocationInWindow(position);
                
                // Bounds span from the view's window origin by its size. For example, a 120 px
                // button at (1000, 200) covers x 1000–1120 and y 200–320.
                var bounds = new RectF((float)position[0], position[1], position[0] + button.Width, (position[1] + button.Height));
                var contains = bounds.Contains(e.RawX, e.RawY);
                if (contains)
                {
                    if (e.Action == MotionEventActions.Down)
                    {
                        touchDownView = button;
                        break; // Prevent events passing through to the map via the compass
                    }
                    
                    // Compares the hit view with each button property in turn to choose which
                    // handler runs. The return consumes the Up.
                    if (e.Action == MotionEventActions.Up && button == touchDownView)
                    {
                        touchDownView = null;
                        
                        if (button == UserLocationButton)
                        {
                            OnUserLocationButtonActioned(button, EventArgs.Empty);
                            return true;
                        }
                        
                        if (button == StreetsLayerButton)
                        {
                            OnStreetsLayerButtonActioned(button, EventArgs.Empty);
                            return true;
                        }
                        
                        if (button == SatelliteLayerButton)
                        {
                            OnSatelliteLayerButtonActioned(button, EventArgs.Empty);
                            return true;
                        }
                    }
                }
            }

            // Offers the touch to each child under the point, such as the compass, and the first
            // child that handles it consumes it. The GL surface is skipped because map gestures
            // are handled by the base call below.
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                
                // Absent if not initialised
                if (child == null) continue;
                
                // Surface does not need real touch handling
                if (child is Android.Opengl.GLSurfaceView) continue;

                child.GetLocationInWindow(position);

                var bounds = new RectF(position[0], position[1], position[0] + child.Width, position[1] + child.Height);
                var contains = bounds.Contains(e.RawX, e.RawY);

                if (contains && child.OnTouchEvent(e))
                {
                    return true;
                }
            }

            // Leaves everything else to Mapbox's own gesture handling.
            return base.OnTouchEvent(e);
        }

        #endregion

        #region IOnMapReadyCallback

        /// <summary>
        /// SetStyle passes this as the callback, so OnStyleLoaded follows. Attribution is hidden,
        /// the logo goes bottom-left and the compass top-left, and the camera starts at zoom 12
        /// over a fixed coordinate. Map is assigned last.
        /// </summary>
        public void OnMapReady(MapboxMap map)
        {
            map.SetStyle(InitialStyleUri.AbsoluteUri, this);

            map.UiSettings.AttributionEnabled = false;
            map.UiSettings.LogoGravity = (int)(GravityFlags.Left | GravityFlags.Bottom);

            map.UiSettings.CompassGravity = (int)(GravityFlags.Left | GravityFlags.Top);
            
            map.CameraPosition = new CameraPosition.Builder()
                .Zoom(12.0)
                .Target(new Com.Mapbox.Mapboxsdk.Geometry.LatLng(-33.88917, 151.20226))
                .Build();

            Map = map;
        }

        #endregion

        #region IOnMapClickListener

        /// <summary>
        /// Converts the tapped coordinate to a screen point and queries the rendered features
        /// there. It keeps features whose id starts with "CultureWalks" (a null id is excluded by
        /// the ?? false) and whose type MapFeature can convert. Returning true consumes the click.
        /// </summary>
        public bool OnMapClick(Com.Mapbox.Mapboxsdk.Geometry.LatLng latLng)
        {
            var point = Map.Projection.ToScreenLocation(latLng);

            var features = Map.QueryRenderedFeatures(point)
                .Where(i => i.Id()?.StartsWith("CultureWalks") ?? false)
                .Where(i => MapFeature.SupportsType(i))
                .Select(i => MapFeature.FromNativeObject(i))
                .ToArray();

            MapActioned?.Invoke(this, new MapActionedEventArgs(features));
            
            return true;
        }

        #endregion

        #region IOnStyleLoaded
        
        /// <summary>
        /// Style is replaced with a fresh wrapper on every load, not just the first.
        /// </summary>
        public void OnStyleLoaded(Style style)
        {
            Style = new MapStyle(style);

            // The latch starts at one and stays set once signalled, so a wait that begins after the
            // style has loaded returns at once; the count check keeps a later style load, such as
            // a tile-mode switch, from signalling twice.
            if (initLatch.CurrentCount > 0)
            {
                initLatch.Signal();
            }
        }

        #endregion
        
        #region IOnCameraTrackingChangedListener

        /// <summary>
        /// Reads the mode back from the location component rather than from the argument, and shows
        /// the icon for None, Tracking or TrackingCompass.
        /// </summary>
        public void OnCameraTrackingChanged(int cameraMode)
        {
            switch (Map.LocationComponent.CameraMode)
            {
                case Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.None:
                    UserLocationButton.Image = Images.GetIcon("map-user-location", new Size(ToolsWidth, ToolsWidth), 24, Colour.White);
                    break;
                case Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.Tracking:
                    UserLocationButton.Image = Images.GetIcon("map-user-location-tracking", new Size(ToolsWidth, ToolsWidth), 24, Colour.White);
                    break;
                case Com.Mapbox.Mapboxsdk.Location.Modes.CameraMode.TrackingCompass:
                    UserLocationButton.Image = Images.GetIcon("map-user-location-tracking-orient", new Size(ToolsWidth, ToolsWidth), 24, Colour.White);
                    break;
            };
        }

        public void OnCameraTrackingDismissed()
        {
            // Not handled
        }
        
        #endregion

        #region IPermissionsListener

        /// <summary>
        /// Shows one fixed explanation with an OK button. The list of permissions is not used.
        /// </summary>
        public void OnExplanationNeeded(IList<string> permissionsToExplain)
        {
            new WelbeBex.Xplat.UI.Alert()
            {
                Title = Strings.LocationPermissionsAlertTitle,
                Message = Strings.LocationPermissionsAlertMessage,
                PrimaryButton = Strings.AlertButtonOK
            }.Open(Context as Android.App.Activity);
        }

        /// <summary>
        /// A grant re-runs EnableUserLocation, which now takes the activation branch. A denial
        /// changes nothing, and the button handler reports it later.
        /// </summary>
        public void OnPermissionResult(bool granted)
        {
            if (granted)
            {
                EnableUserLocation();
            }
        }

        #endregion

        #region View actions

        /// <summary>
        /// Uses a one-second animation when animated is true.
        /// </summary>
        public void SetCamera(MapCamera camera, bool animated)
        {
            SetCamera(camera, animated, TimeSpan.FromSeconds(1.0));
        }

        /// <summary>
        /// The duration is passed as whole milliseconds. For example, 1.5 seconds becomes 1500.
        /// </summary>
        public void SetCamera(MapCamera camera, bool animated, TimeSpan animationDuration)
        {
            var cameraUpdate = CameraUpdateFactory.NewCameraPosition((CameraPosition)camera);

            if (animated)
            {
                Map.AnimateCamera(cameraUpdate, (int) animationDuration.TotalMilliseconds);
            }
            else
            {
                Map.MoveCamera(cameraUpdate);
            }
        }

        /// <summary>
        /// Has four outcomes. With a known location inside the bounds, it cycles tracking mode.
        /// Outside the bounds, it logs and alerts. With no location and permission denied, it
        /// offers the app settings. Otherwise it reports that location is not available.
        /// </summary>
        private void OnUserLocationButtonActioned(object sender, EventArgs e)
        {
            var userLocation = UserLocation;
            var activity = Context as Android.App.Activity;
            if (userLocation != null)
            {
                // Ensure that the user is within the approximate city bounds
                var checkUserInBounds = true;
                if (checkUserInBounds)
                {
                    // Inside means latitude −34.2 to −33.6 and longitude 150.9 to 151.5, edges
                    // included. A latitude of −33.5 is above −33.6, so it counts as outside.
                    if ((userLocation.Latitude > -33.6 || userLocation.Latitude < -34.2) || (userLocation.Longitude > 151.5 || userLocation.Longitude < 150.9))
                    {
                        Analytics.TrackEvents(new AnalyticsEvent(
                                AnalyticsEventType.Message,
                                new Dictionary<string, string>
                                {
                                    { "label", Strings.LocationOutOfCityBoundsMessage },
                                    { "severity", "warning" },
                                    { "screenname", "Map" },
                                    { "screenclass", GetType().Name }
                                }
                        ));

                        new WelbeBex.Xplat.UI.Alert()
                        {
                            Message = Strings.LocationOutOfCityBoundsMessage,
                            PrimaryButton = Strings.AlertButtonOK
                        }.Open(activity);
                        return;
                    }
                }
                SetTrackingModeNative();
                return;
            }
            
            if (UserLocationPermissionDenied)
            {
                var message = Strings.LocationPermissionDeniedAndroidMessage;

                Analytics.TrackEvents(new AnalyticsEvent(
                        AnalyticsEventType.Message,
                        new Dictionary<string, string>
                        {
                            { "label", message },
                            { "severity", "warning" },
                            { "screenname", "Map" },
                            { "screenclass", GetType().Name }
                        }
                ));

                // Present user with option to activate perms
                new WelbeBex.Xplat.UI.Alert
                {
                    Message = message,
                    PrimaryButton = Strings.AlertButtonOK,
                    SecondaryButtons = new WelbeBex.Xplat.UI.Alert.Button[] { Strings.AlertButtonCancel },
                    Closed = (int button) =>
                    {
                        // Index 0 is the primary OK button. It opens the system settings page for
                        // this app, where location can be granted.
                        if (button == 0)
                        {
                            Intent permissionIntent = new Intent(Android.Provider.Settings.ActionApplicationSettings);
                            (Context as Android.App.Activity).StartActivityForResult(permissionIntent, 0);
                        }
                    }
                }.Open(activity);
                return;
            }

            Analytics.TrackEvents(new AnalyticsEvent(
                    AnalyticsEventType.Message,
                    new Dictionary<string, string>
                    {
                        { "label", Strings.LocationNotAvailableMessage },
                        { "severity", "warning" },
                        { "screenname", "Map" },
                        { "screenclass", GetType().Name }
                    }
            ));

            new WelbeBex.Xplat.UI.Alert()
            {
                Message = Strings.LocationNotAvailableMessage,
                PrimaryButton = Strings.AlertButtonOK
            }.Open(activity);
        }
        
        /// <summary>
        /// Makes streets the selected layer by showing its icon untinted and dimming satellite,
        /// then switches Style's tile mode. The analytics event reports the view as Standard.
        /// </summary>
        private void OnStreetsLayerButtonActioned(object sender, EventArgs e)
        {
            StreetsLayerButton.Image = StreetsLayerButtonImage;
            SatelliteLayerButton.Image = SatelliteLayerButtonImage.TintedImage(Colour.White.WithAlpha(0.5));
            Style.TileMode = Models.MapTileMode.Streets;

            Analytics.TrackEvents(new AnalyticsEvent(
                    AnalyticsEventType.MapChangeView,
                    new Dictionary<string, string>
                    {
                        { "action", "Change View" },
                        { "view_type", "Standard" },
                        { "screenname", "Map" },
                        { "screenclass", GetType().Name }
                    }
            ));
        }
        
        /// <summary>
        /// The mirror of the streets handler: satellite is shown untinted, streets is dimmed, and
        /// the tile mode becomes Satellite.
        /// </summary>
        private void OnSatelliteLayerButtonActioned(object sender, EventArgs e)
        {
            StreetsLayerButton.Image = StreetsLayerButtonImage.TintedImage(Colour.White.WithAlpha(0.5));
            SatelliteLayerButton.Image = SatelliteLayerButtonImage;
            Style.TileMode = Models.MapTileMode.Satellite;

            Analytics.TrackEvents(new AnalyticsEvent(
                    AnalyticsEventType.MapChangeView,
                    new Dictionary<string, string>
                    {
                        { "action", "Change View" },
                        { "view_type", "Satellite" },
                        { "screenname", "Map" },
                        { "screenclass", GetType().Name }
                    }
            ));
        }

        /// <summary>
        /// Insets are in dp and converted to pixels for the camera padding. The logo and compass
        /// sit 8 dp inside the inset edges, and the tools column sits 10 dp below the top inset.
        /// For example, a top inset of 44 puts the tools 54 dp down.
        /// </summary>
        public void SetContentInsets(EdgeInsets<float> insets, bool animated)
        {
            // Set padding to account for insets
            var cameraUpdate = CameraUpdateFactory.PaddingTo(
                    insets.Left.dp(), insets.Top.dp(), insets.Right.dp(), insets.Bottom.dp()
            );
            if (animated)
            {
                Map.AnimateCamera(cameraUpdate);
            } else
            {
                // Without animation, the padded camera position is computed from the current map
                // and assigned directly.
                Map.CameraPosition = cameraUpdate.GetCameraPosition(Map);
            }
            
            // Set map content margins to account for insets
            Map.UiSettings.SetLogoMargins(
                    (insets.Left + 8).dp(),
                    0,
                    0,
                    (insets.Bottom + 8).dp()
            );

            Map.UiSettings.SetCompassMargins(
                    (insets.Left + 8).dp(), (insets.Top + 8).dp(),
                    0,
                    0
            );

            ToolsView.AsNative<View>(v =>
            {
                var margins = (ViewGroup.MarginLayoutParams) v.LayoutParameters;
                // TopMargin is the top inset plus the tools margin
                margins.TopMargin = (insets.Top + ToolsMargin).dp();
                v.LayoutParameters = margins;
            });
            
        }
        
        /// <summary>
        /// Rounds one pair of corners by stretching the outline past the view by the radius, so the
        /// corners on the far side lie outside the view. The radius is truncated to whole pixels.
        /// </summary>
        private class LayerButtonOutlineProvider : ViewOutlineProvider
        {
            private int cornerRadius;
            private bool satellite;

            public LayerButtonOutlineProvider(float cornerRadius, bool satellite)
            {
                this.cornerRadius = (int)cornerRadius;
                this.satellite = satellite;
            }

            public override void GetOutline(View view, Outline outline)
            {
                if (view != null && outline != null)
                {
                    var left = 0;
                    var top = 0;
                    var right = view.Width;
                    var bottom = view.Height;

                    if (satellite)
                    {
                        // Extends upward, leaving only the bottom corners rounded inside the view.
                        outline.SetRoundRect(left, top - cornerRadius, right, bottom, cornerRadius);
                    }
                    else
                    {
                        // Extends downward, leaving only the top corners rounded inside the view.
                        outline.SetRoundRect(left, top, right, bottom + cornerRadius, cornerRadius);
                    }
                }
            }
        }
        #endregion
    }
}
