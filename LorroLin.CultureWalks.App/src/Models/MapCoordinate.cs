/*
 * Holds a latitude and longitude pair with implicit conversions to and from the API's
 * GeoCoordinate and Mapbox's LatLng. This lets coordinates move between the API models and the map
 * SDK without explicit mapping code.
 */
namespace LorroLin.CultureWalks.App.Models;

using LorroLin.CultureWalks.API.Models;

/// <summary>
/// A platform independent version of CoreLocation's CLLocationCoordinate2D.
/// </summary>
public class MapCoordinate
{
    public MapCoordinate(double latitude, double longitude)
    {
        Latitude = latitude;
        Longitude = longitude;
    }

    public double Latitude { get; set; }

    public double Longitude { get; set; }

    /// <summary>
    /// Each operator builds a new object, so later changes to the result do not reach the source
    /// value.
    /// </summary>
    public static implicit operator MapCoordinate(GeoCoordinate coordinate) =>
        new MapCoordinate(coordinate.Latitude, coordinate.Longitude);

    public static implicit operator GeoCoordinate(MapCoordinate coordinate) =>
        new GeoCoordinate(coordinate.Latitude, coordinate.Longitude);

    public static implicit operator Com.Mapbox.Mapboxsdk.Geometry.LatLng(MapCoordinate coordinate) =>
        new Com.Mapbox.Mapboxsdk.Geometry.LatLng(coordinate.Latitude, coordinate.Longitude);

    public static implicit operator MapCoordinate(Com.Mapbox.Mapboxsdk.Geometry.LatLng coordinate) =>
        new MapCoordinate(coordinate.Latitude, coordinate.Longitude);

    /// <summary>
    /// Prints nine decimal places using the current culture, so (1.5, 2) gives "1.500000000,
    /// 2.000000000" where the decimal separator is a full stop.
    /// </summary>
    public override string ToString() => $"{Latitude:f9}, {Longitude:f9}";
}
