// Stand-in for the Gson side of the GeoJSON library (com.mapbox.geojson.gson and the adapter
// factories): type adapters that read and write geometries, bounding boxes, features and
// feature collections through Gson's readers and writers.
using System.Text.Json.Nodes;
using Java.Interop;

namespace JavaLibraries.Geojson
{
    /// <summary>
    /// Reads and writes any geometry as its GeoJSON.
    /// </summary>
    public class GeometryTypeAdapter : GoogleGson.TypeAdapter
    {
        public override Java.Lang.Object Read(GoogleGson.Stream.JsonReader reader) => reader.NextValue() is JsonObject json ? Geometry.FromNode(json) : null;

        public override void Write(GoogleGson.Stream.JsonWriter writer, Java.Lang.Object value) => writer.Value(((GeoJson)Android.Runtime.JNIEnv.Target(value.Handle))?.ToNode());
    }

    /// <summary>
    /// Reads and writes features or feature collections as their GeoJSON.
    /// </summary>
    public class GeoJsonTypeAdapter : GoogleGson.TypeAdapter
    {
        readonly string type;

        public GeoJsonTypeAdapter(string type)
        {
            this.type = type;
        }

        public override Java.Lang.Object Read(GoogleGson.Stream.JsonReader reader)
        {
            var json = reader.NextValue()?.ToJsonString();
            return json == null ? null : type == "Feature" ? Feature.FromJson(json) : (Java.Lang.Object)FeatureCollection.FromJson(json);
        }

        public override void Write(GoogleGson.Stream.JsonWriter writer, Java.Lang.Object value) => writer.Value(((GeoJson)Android.Runtime.JNIEnv.Target(value.Handle))?.ToNode());
    }

    [JavaClass("com/mapbox/geojson/gson/BoundingBoxTypeAdapter")]
    public class BoundingBoxTypeAdapter : GoogleGson.TypeAdapter
    {
        [JavaMethod("<init>.()V")]
        public BoundingBoxTypeAdapter()
        {
        }

        [JavaMethod("read.(Lcom/google/gson/stream/JsonReader;)Lcom/mapbox/geojson/BoundingBox;")]
        public BoundingBox ReadBoundingBox(GoogleGson.Stream.JsonReader reader) => reader.NextValue() is JsonArray values ? BoundingBox.FromArray(values) : null;

        [JavaMethod("write.(Lcom/google/gson/stream/JsonWriter;Lcom/mapbox/geojson/BoundingBox;)V")]
        public void WriteBoundingBox(GoogleGson.Stream.JsonWriter writer, BoundingBox value) => writer.Value(value?.ToNode());

        public override Java.Lang.Object Read(GoogleGson.Stream.JsonReader reader) => ReadBoundingBox(reader);

        public override void Write(GoogleGson.Stream.JsonWriter writer, Java.Lang.Object value) => WriteBoundingBox(writer, (BoundingBox)Android.Runtime.JNIEnv.Target(value.Handle));
    }

    /// <summary>
    /// Gives the GeoJSON library's adapter for each of its types.
    /// </summary>
    [JavaClass("com/mapbox/geojson/gson/GeoJsonAdapterFactory")]
    public class GeoJsonAdapterFactory : Java.Lang.Object, GoogleGson.ITypeAdapterFactory
    {
        [JavaMethod("<init>.()V")]
        public GeoJsonAdapterFactory()
        {
        }

        [JavaMethod("create.()Lcom/google/gson/TypeAdapterFactory;")]
        public static GoogleGson.ITypeAdapterFactory Create() => new GeoJsonAdapterFactoryIml();

        [JavaMethod("create.(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;")]
        public virtual GoogleGson.TypeAdapter Create(GoogleGson.Gson gson, GoogleGson.Reflect.TypeToken type) => type.JavaClassName switch
        {
            "com/mapbox/geojson/BoundingBox" => new BoundingBoxTypeAdapter(),
            "com/mapbox/geojson/Feature" => new GeoJsonTypeAdapter("Feature"),
            "com/mapbox/geojson/FeatureCollection" => new GeoJsonTypeAdapter("FeatureCollection"),
            "com/mapbox/geojson/Point" or "com/mapbox/geojson/LineString" or "com/mapbox/geojson/MultiPoint" or "com/mapbox/geojson/Polygon"
                or "com/mapbox/geojson/MultiPolygon" or "com/mapbox/geojson/GeometryCollection" or "com/mapbox/geojson/Geometry" => new GeometryTypeAdapter(),
            _ => null,
        };

        [JavaClass("com/mapbox/geojson/gson/GeoJsonAdapterFactory$GeoJsonAdapterFactoryIml")]
        public sealed class GeoJsonAdapterFactoryIml : GeoJsonAdapterFactory
        {
            [JavaMethod("<init>.()V")]
            public GeoJsonAdapterFactoryIml()
            {
            }
        }
    }

    /// <summary>
    /// Gives the adapter for geometries.
    /// </summary>
    [JavaClass("com/mapbox/geojson/GeometryAdapterFactory")]
    public class GeometryAdapterFactory : Java.Lang.Object, GoogleGson.ITypeAdapterFactory
    {
        [JavaMethod("<init>.()V")]
        public GeometryAdapterFactory()
        {
        }

        [JavaMethod("create.()Lcom/google/gson/TypeAdapterFactory;")]
        public static GoogleGson.ITypeAdapterFactory Create() => new GeometryAdapterFactory();

        /// <summary>
        /// Ignores type and gives the geometry adapter for every type asked, whereas Gson expects a
        /// factory to return null for a type it does not handle.
        /// </summary>
        [JavaMethod("create.(Lcom/google/gson/Gson;Lcom/google/gson/reflect/TypeToken;)Lcom/google/gson/TypeAdapter;")]
        public GoogleGson.TypeAdapter Create(GoogleGson.Gson gson, GoogleGson.Reflect.TypeToken type) => new GeometryTypeAdapter();
    }
}
