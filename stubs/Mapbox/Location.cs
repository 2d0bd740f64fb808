// Stand-in for the Mapbox SDK's location component and the core library's permissions and
// location engine: the device's location and the app's permission come from Android.App.Device.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Com.Mapbox.Android.Core.Location;
using Com.Mapbox.Mapboxsdk.Camera;
using Com.Mapbox.Mapboxsdk.Geometry;
using Com.Mapbox.Mapboxsdk.Maps;
using MapStyle = Com.Mapbox.Mapboxsdk.Maps.Style;

namespace Com.Mapbox.Android.Core.Location
{
    public interface ILocationEngine
    {
        global::Android.Locations.Location LastLocation { get; }
    }

    public static class LocationEngineProvider
    {
        sealed class DeviceLocationEngine : Java.Lang.Object, ILocationEngine
        {
            public global::Android.Locations.Location LastLocation => Device.Location;
        }

        public static ILocationEngine GetBestLocationEngine(Context context) => new DeviceLocationEngine();
    }
}

namespace Com.Mapbox.Android.Core.Permissions
{
    public interface IPermissionsListener
    {
        void OnExplanationNeeded(IList<string> permissionsToExplain);
        void OnPermissionResult(bool granted);
    }

    public class PermissionsManager : Java.Lang.Object
    {
        const int RequestCode = 0;
        readonly IPermissionsListener listener;

        public PermissionsManager(IPermissionsListener listener)
        {
            this.listener = listener;
        }

        public static bool AreLocationPermissionsGranted(Context context) => Device.LocationPermissionGranted;

        /// <summary>
        /// OnExplanationNeeded is never called here, where the core library's manager first passes
        /// it the permissions for which Android says a rationale should be shown.
        /// </summary>
        public void RequestLocationPermissions(Activity activity) =>
            activity.RequestPermissions(new[] { "android.permission.ACCESS_FINE_LOCATION", "android.permission.ACCESS_COARSE_LOCATION" }, RequestCode);

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, int[] grantResults)
        {
            if (requestCode == RequestCode)
            {
                listener?.OnPermissionResult(grantResults.Length > 0 && grantResults[0] == 0);
            }
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Location.Modes
{
    public static class CameraMode
    {
        public const int None = 8;
        public const int Tracking = 24;
        public const int TrackingCompass = 32;
    }

    public static class RenderMode
    {
        public const int Normal = 18;
    }
}

namespace Com.Mapbox.Mapboxsdk.Location
{
    public interface IOnCameraTrackingChangedListener
    {
        void OnCameraTrackingChanged(int currentMode);
        void OnCameraTrackingDismissed();
    }

    public sealed class LocationComponentActivationOptions : Java.Lang.Object
    {
        LocationComponentActivationOptions(Context context, MapStyle style)
        {
            Engine = LocationEngineProvider.GetBestLocationEngine(context);
            Style = style;
        }

        internal ILocationEngine Engine { get; }
        internal MapStyle Style { get; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly Context context;
            readonly MapStyle style;

            public Builder(Context context, MapStyle fullyLoadedMapStyle)
            {
                this.context = context;
                style = fullyLoadedMapStyle;
            }

            public LocationComponentActivationOptions Build() => new LocationComponentActivationOptions(context, style);
        }
    }

    /// <summary>
    /// Shows the device's location once activated; in a tracking mode the camera follows it.
    /// </summary>
    public sealed class LocationComponent : Java.Lang.Object
    {
        readonly MapboxMap map;
        readonly List<IOnCameraTrackingChangedListener> trackingListeners = new List<IOnCameraTrackingChangedListener>();
        ILocationEngine engine;
        int cameraMode = Modes.CameraMode.None;

        internal LocationComponent(MapboxMap map)
        {
            this.map = map;
        }

        public bool IsLocationComponentActivated => engine != null;
        public bool LocationComponentEnabled { get; set; }
        public int RenderMode { get; set; } = Modes.RenderMode.Normal;
        /// <summary>
        /// This is null before activation, and CameraMode can be set then, where the SDK throws
        /// LocationComponentNotInitializedException from both.
        /// </summary>
        public global::Android.Locations.Location LastKnownLocation => engine?.LastLocation;

        public int CameraMode
        {
            get => cameraMode;
            set
            {
                cameraMode = value;
                // The camera moves once, to the last location, when the mode is set, where the
                // SDK's tracking follows each new location and calls OnCameraTrackingDismissed
                // when a gesture ends it, which never happens here.
                if (value != Modes.CameraMode.None && LastKnownLocation is { } location)
                {
                    map.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(location.Latitude, location.Longitude)));
                }

                foreach (var listener in trackingListeners.ToArray()) listener.OnCameraTrackingChanged(value);
            }
        }

        public void ActivateLocationComponent(LocationComponentActivationOptions options) => engine = options.Engine;

        public void AddOnCameraTrackingChangedListener(IOnCameraTrackingChangedListener listener) => trackingListeners.Add(listener);
    }
}
