/*
 * Converts between the app's camera description and the Mapbox Android CameraPosition in both
 * directions, with implicit operators so either type can be passed where the other is expected.
 * FromBounds asks Mapbox for the camera that fits a coordinate box inside the given map view, with
 * the padding passed through dp() first. It then turns the result back into a MapCamera through
 * the CameraPosition conversion. A new camera starts at a fixed centre coordinate with zoom 13 and
 * no heading or pitch.
 */
using Com.Mapbox.Mapboxsdk.Camera;

namespace LorroLin.CultureWalks.App.Models;

using WelbeBex.Xplat.UI.Droid;
using AGraphics = Android.Graphics;
using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using LorroLin.CultureWalks.App.Views;
using Com.Mapbox.Mapboxsdk.Geometry;

internal class MapCamera
{
    public MapCoordinate CenterCoordinate { get; set; } = new MapCoordinate(-33.88917, 151.20226);

    public double ZoomLevel { get; set; } = 13;

    public double Heading { get; set; }

    public double Pitch { get; set; }

    public CameraPosition ToNative()
    {
        // Target receives a LatLng through MapCoordinate's implicit conversion; Heading becomes
        // the Mapbox bearing and Pitch the tilt.
        return new CameraPosition.Builder()
            .Target(CenterCoordinate)
            .Zoom(ZoomLevel)
            .Bearing(Heading)
            .Tilt(Pitch)
            .Build();
    }

    public static MapCamera FromNative(CameraPosition nativeObject) =>
        new MapCamera()
        {
            CenterCoordinate = new MapCoordinate(nativeObject.Target.Latitude, nativeObject.Target.Longitude),
            ZoomLevel = nativeObject.Zoom,
            Pitch = nativeObject.Tilt,
            Heading = nativeObject.Bearing
        };

    public static MapCamera FromBounds(MapView mapView, MapCoordinateBounds bounds, int padding) =>
        (MapCamera)CameraUpdateFactory.NewLatLngBounds(bounds.NativeObject, padding.dp()).GetCameraPosition(mapView.Map);

    public static implicit operator CameraPosition(MapCamera camera) => camera.ToNative();

    public static implicit operator MapCamera(CameraPosition camera) => MapCamera.FromNative(camera);
}
