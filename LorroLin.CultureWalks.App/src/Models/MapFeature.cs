/*
 * Wraps a Mapbox GeoJSON Feature, giving typed access to its properties and a factory that picks a
 * subclass from the feature's geometry type. The factory serialises the native feature to JSON and
 * reads geometry.type. It builds a point, multipoint or line string wrapper from the geometry
 * JSON, then stores the original feature in that wrapper. SupportsType tests the same three type
 * names.
 */
namespace LorroLin.CultureWalks.App.Models;

using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using LorroLin.CultureWalks.App.Views;
using GoogleGson;
using System;
using System.Text;
using System.Text.Encodings;
using System.Text.Json;
using System.Text.Json.Nodes;
using IOPath = System.IO.Path;

internal abstract class MapFeature
{
    public Feature NativeObject { get; protected set; }

    public string Identifier => NativeObject.Id();

    public bool HasProperty(string name)
    {
        return NativeObject.HasProperty(name);
    }

    public void AddProperty(string name, string value)
    {
        NativeObject.AddStringProperty(name, value);
    }

    public void AddProperty(string name, int value)
    {
        NativeObject.AddNumberProperty(name, Java.Lang.Integer.ValueOf(value));
    }

    /// <summary>
    /// Only string and int are read; for any other TValue, or when the property is missing or null,
    /// defaultValue is returned.
    /// </summary>
    public TValue GetProperty<TValue>(string name, TValue defaultValue = default)
    {
        if (HasProperty(name))
        {
            var value = NativeObject.GetProperty(name);
            if (value != null)
            {
                var type = typeof(TValue);
                if (type == typeof(string))
                {
                    // The double cast through object is needed because the compiler cannot convert
                    // straight from string to an open generic type.
                    return (TValue)(object)value.AsString;
                }
                else if (type == typeof(int))
                {
                    return (TValue)(object)value.AsInt;
                }
            }
        }

        return defaultValue;
    }

    protected MapFeature()
    {
    }

    public static MapFeature FromNativeObject(Feature nativeObject)
    {
        using var json = JsonDocument.Parse(nativeObject.ToJson());
        var geometry = json.RootElement.GetProperty("geometry");

        // Upper-casing matches the GeoJSON type in any letter case, so "LineString" becomes
        // "LINESTRING".
        var type = geometry.GetProperty("type").GetString().ToUpperInvariant();
        MapFeature mapFeature = null;
        switch (type)
        {
        case "POINT":
            mapFeature = new MapPoint(Point.FromJson(geometry.ToString()));
            break;
        case "MULTIPOINT":
            mapFeature = new MapMultiPoint(MultiPoint.FromJson(geometry.ToString()));
            break;
        case "LINESTRING":
            mapFeature = new MapLineString(LineString.FromJson(geometry.ToString()));
            break;
        }

        // Replaces the feature that the subclass built from the bare geometry with the original
        // one, so the identifier and properties come from the input.
        mapFeature.NativeObject = nativeObject;
        return mapFeature;
    }

    public static bool SupportsType(Feature nativeObject)
    {
        using var json = JsonDocument.Parse(nativeObject.ToJson());
        // The null-conditional call lets a null type string fall through the switch to false.
        var type = json.RootElement.GetProperty("geometry").GetProperty("type").GetString()?.ToUpperInvariant();

        switch (type)
        {
        case "POINT":
        case "MULTIPOINT":
        case "LINESTRING":
            return true;
        }

        return false;
    }
}
