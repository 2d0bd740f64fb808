/*
 * Creates or wraps a Mapbox GeoJsonSource and exposes its identifier for layers that refer to it.
 */
namespace LorroLin.CultureWalks.App.Models;

using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using LorroLin.CultureWalks.App.Views;

internal class MapGeoJsonSource
{
    public MapGeoJsonSource(string identifier, MapFeature feature)
    {
        // The type test is needed because NativeObject on a collection hides the base property;
        // through a MapFeature variable it would read the base Feature instead of the
        // FeatureCollection.
        if (feature is MapFeatureCollection featureCollection)
        {
            NativeObject = new GeoJsonSource(identifier, featureCollection.NativeObject);
        }
        else
        {
            NativeObject = new GeoJsonSource(identifier, feature.NativeObject);
        }
    }

    public MapGeoJsonSource(GeoJsonSource nativeObject)
    {
        NativeObject = nativeObject;
    }

    public GeoJsonSource NativeObject { get; }

    public string Identifier => NativeObject.Id;
}
