/*
 * Builds a Mapbox LatLngBounds that encloses a set of app coordinates, for use in fitting the
 * camera to them.
 */
namespace LorroLin.CultureWalks.App.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using AGraphics = Android.Graphics;
using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using LorroLin.CultureWalks.App.Views;
using Com.Mapbox.Mapboxsdk.Geometry;

public class MapCoordinateBounds
{
    public MapCoordinateBounds(IEnumerable<MapCoordinate> coordinates)
    {
        // The input is enumerated only once here, so a lazy sequence is not evaluated twice.
        var coordinateArray = coordinates.ToArray();
        // Fewer than two points throws before any native builder is created.
        if (coordinateArray.Length < 2)
        {
            throw new ArgumentException("Must contain at least two elements.", nameof(coordinates));
        }

        var builder = new LatLngBounds.Builder();
        // Each MapCoordinate becomes a LatLng through its implicit operator, and the builder
        // widens the box to include every point.
        builder.Includes(coordinateArray.Select(i => (LatLng)i).ToArray());
        NativeObject = builder.Build();
    }

    public LatLngBounds NativeObject { get; }
}
