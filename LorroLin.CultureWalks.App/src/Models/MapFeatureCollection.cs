/*
 * Groups MapFeature wrappers into a list that can be enumerated, and exposes them to Mapbox as a
 * FeatureCollection. The native collection is built on each read of NativeObject from the features
 * held at that moment.
 */
namespace LorroLin.CultureWalks.App.Models;

using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using LorroLin.CultureWalks.App.Views;
using GoogleGson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings;
using System.Text.Json;
using System.Text.Json.Nodes;

internal class MapFeatureCollection : MapFeature, IEnumerable<MapFeature>
{
    public void Add(MapFeature feature)
    {
        features.Add(feature);
    }

    /// <summary>
    /// Hides the base Feature property; only a variable typed as MapFeatureCollection reaches this
    /// version.
    /// </summary>
    public new FeatureCollection NativeObject
    {
        get
        {
            // Each read creates a new FeatureCollection, so features added later show up on the
            // next read.
            var objects = features.Select(i => i.NativeObject).ToArray();
            return FeatureCollection.FromFeatures(objects);
        }
    }

    public IEnumerator<MapFeature> GetEnumerator() => ((IEnumerable<MapFeature>)features).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<MapFeature>)features).GetEnumerator();

    /// <summary>
    /// Keeps features in insertion order and allows duplicates.
    /// </summary>
    private List<MapFeature> features = new List<MapFeature>();
}
