// Stand-in for the Java side of the GeoJSON library (com.mapbox.geojson): the geometries,
// features, feature collections and bounding boxes, made from coordinates or GeoJSON text and
// written back as GeoJSON. The GeoJSON binding reaches these members through the JNI stand-in by
// their Java method ids.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Java.Interop;

namespace JavaLibraries.Geojson
{
    public abstract class GeoJson : Java.Lang.Object
    {
        public BoundingBox BoundingBox { get; protected set; }

        [JavaMethod("bbox.()Lcom/mapbox/geojson/BoundingBox;")]
        public BoundingBox Bbox() => BoundingBox;

        [JavaMethod("type.()Ljava/lang/String;")]
        public abstract string Type();

        internal abstract JsonNode ToNode();

        [JavaMethod("toJson.()Ljava/lang/String;")]
        public string ToJson() => ToNode().ToJsonString();

        protected JsonObject WithType(string member, JsonNode value)
        {
            var json = new JsonObject { ["type"] = Type() };
            if (BoundingBox != null)
                json["bbox"] = BoundingBox.ToNode();
            json[member] = value;
            return json;
        }

        internal static JsonObject Parse(string json, string type)
        {
            var node = JsonNode.Parse(json) as JsonObject ?? throw new ArgumentException("GeoJSON must be an object.");
            if (type != null && (string)node["type"] != type)
                throw new ArgumentException($"Expected a {type}, found a {(string)node["type"]}.");
            return node;
        }

        internal static BoundingBox ParseBbox(JsonObject json) => json["bbox"] is JsonArray bbox ? BoundingBox.FromArray(bbox) : null;

        internal static JsonArray Array(IEnumerable<JsonNode> items) => new JsonArray(items.ToArray());
    }

    public abstract class Geometry : GeoJson
    {
        /// <summary>
        /// A geometry from its GeoJSON, of whichever type it says it is.
        /// </summary>
        internal static Geometry FromNode(JsonObject json) => (string)json["type"] switch
        {
            "Point" => Point.FromNode(json),
            "LineString" => new LineString(Points(json["coordinates"]), ParseBbox(json)),
            "MultiPoint" => new MultiPoint(Points(json["coordinates"]), ParseBbox(json)),
            "Polygon" => new Polygon(((JsonArray)json["coordinates"]).Select(Points).ToList(), ParseBbox(json)),
            "MultiPolygon" => new MultiPolygon(((JsonArray)json["coordinates"]).Select(p => ((JsonArray)p).Select(Points).ToList()).ToList(), ParseBbox(json)),
            "GeometryCollection" => new GeometryCollection(((JsonArray)json["geometries"]).Select(g => FromNode((JsonObject)g)).ToList(), ParseBbox(json)),
            var type => throw new ArgumentException($"Unknown geometry type {type}."),
        };

        internal static List<Point> Points(JsonNode coordinates) => ((JsonArray)coordinates).Select(c => Point.FromArray((JsonArray)c, null)).ToList();

        internal static List<T> Items<T>(IList list) => list.Cast<T>().ToList();

        [JavaClass("com/mapbox/geojson/gson/GeometryGeoJson")]
        public sealed class GeometryGeoJson : Java.Lang.Object
        {
            [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Geometry;")]
            public static Geometry FromJson(string json) => FromNode(Parse(json, null));
        }
    }

    [JavaClass("com/mapbox/geojson/Point")]
    public sealed class Point : Geometry
    {
        Point(double longitude, double latitude, double? altitude, BoundingBox bbox)
        {
            (Lon, Lat, Alt, BoundingBox) = (longitude, latitude, altitude, bbox);
        }

        internal double Lon { get; }
        internal double Lat { get; }
        internal double? Alt { get; }

        [JavaMethod("fromLngLat.(DD)Lcom/mapbox/geojson/Point;")]
        public static Point FromLngLat(double longitude, double latitude) => new Point(longitude, latitude, null, null);

        [JavaMethod("fromLngLat.(DDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;")]
        public static Point FromLngLat(double longitude, double latitude, BoundingBox bbox) => new Point(longitude, latitude, null, bbox);

        [JavaMethod("fromLngLat.(DDD)Lcom/mapbox/geojson/Point;")]
        public static Point FromLngLat(double longitude, double latitude, double altitude) => new Point(longitude, latitude, altitude, null);

        [JavaMethod("fromLngLat.(DDDLcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Point;")]
        public static Point FromLngLat(double longitude, double latitude, double altitude, BoundingBox bbox) => new Point(longitude, latitude, altitude, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Point;")]
        public static Point FromJson(string json) => FromNode(Parse(json, "Point"));

        internal static Point FromNode(JsonObject json) => FromArray((JsonArray)json["coordinates"], ParseBbox(json));

        internal static Point FromArray(JsonArray coordinates, BoundingBox bbox)
            => new Point((double)coordinates[0], (double)coordinates[1], coordinates.Count > 2 ? (double?)coordinates[2] : null, bbox);

        [JavaMethod("longitude.()D")]
        public double Longitude() => Lon;

        [JavaMethod("latitude.()D")]
        public double Latitude() => Lat;

        [JavaMethod("altitude.()D")]
        public double Altitude() => Alt ?? double.NaN;

        [JavaMethod("hasAltitude.()Z")]
        public bool HasAltitude() => Alt.HasValue;

        [JavaMethod("coordinates.()Ljava/util/List;")]
        public IList Coordinates() => Alt.HasValue ? new List<object> { Lon, Lat, Alt.Value } : new List<object> { Lon, Lat };

        public override string Type() => "Point";

        /// <summary>
        /// Coordinates are written at full double precision here, whereas the Mapbox library rounds
        /// them to seven decimal places when it writes GeoJSON. For example, a longitude of
        /// 13.404950123 stays as it is here but comes out as 13.4049501 from the library.
        /// </summary>
        internal JsonArray ToArray() => Alt.HasValue ? new JsonArray(Lon, Lat, Alt.Value) : new JsonArray(Lon, Lat);

        internal override JsonNode ToNode() => WithType("coordinates", ToArray());

        [JavaMethod("typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;")]
        public static GoogleGson.TypeAdapter TypeAdapter(GoogleGson.Gson gson) => new GeometryTypeAdapter();
    }

    public abstract class PointList : Geometry
    {
        protected PointList(IList points, BoundingBox bbox)
        {
            Points = Items<Point>(points);
            BoundingBox = bbox;
        }

        internal List<Point> Points { get; }

        [JavaMethod("coordinates.()Ljava/util/List;")]
        public IList Coordinates() => Points.ToList();

        internal override JsonNode ToNode() => WithType("coordinates", Array(Points.Select(p => p.ToArray())));
    }

    [JavaClass("com/mapbox/geojson/LineString")]
    public sealed class LineString : PointList
    {
        internal LineString(IList points, BoundingBox bbox) : base(points, bbox)
        {
        }

        [JavaMethod("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/LineString;")]
        public static LineString FromLngLats(IList points) => new LineString(points, null);

        [JavaMethod("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/LineString;")]
        public static LineString FromLngLats(IList points, BoundingBox bbox) => new LineString(points, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/LineString;")]
        public static LineString FromJson(string json) => (LineString)FromNode(Parse(json, "LineString"));

        public override string Type() => "LineString";
    }

    [JavaClass("com/mapbox/geojson/MultiPoint")]
    public sealed class MultiPoint : PointList
    {
        internal MultiPoint(IList points, BoundingBox bbox) : base(points, bbox)
        {
        }

        [JavaMethod("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPoint;")]
        public static MultiPoint FromLngLats(IList points) => new MultiPoint(points, null);

        [JavaMethod("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPoint;")]
        public static MultiPoint FromLngLats(IList points, BoundingBox bbox) => new MultiPoint(points, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPoint;")]
        public static MultiPoint FromJson(string json) => (MultiPoint)FromNode(Parse(json, "MultiPoint"));

        public override string Type() => "MultiPoint";
    }

    [JavaClass("com/mapbox/geojson/Polygon")]
    public sealed class Polygon : Geometry
    {
        internal Polygon(IList rings, BoundingBox bbox)
        {
            Rings = rings.Cast<IList>().Select(Items<Point>).ToList();
            BoundingBox = bbox;
        }

        internal List<List<Point>> Rings { get; }

        [JavaMethod("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/Polygon;")]
        public static Polygon FromLngLats(IList rings) => new Polygon(rings, null);

        [JavaMethod("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Polygon;")]
        public static Polygon FromLngLats(IList rings, BoundingBox bbox) => new Polygon(rings, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Polygon;")]
        public static Polygon FromJson(string json) => (Polygon)FromNode(Parse(json, "Polygon"));

        [JavaMethod("coordinates.()Ljava/util/List;")]
        public IList Coordinates() => Rings.Select(r => (object)r.ToList()).ToList();

        [JavaMethod("outer.()Lcom/mapbox/geojson/LineString;")]
        public LineString Outer() => new LineString(Rings[0], null);

        public override string Type() => "Polygon";

        internal JsonArray ToArray() => Array(Rings.Select(r => (JsonNode)Array(r.Select(p => p.ToArray()))));

        internal override JsonNode ToNode() => WithType("coordinates", ToArray());
    }

    [JavaClass("com/mapbox/geojson/MultiPolygon")]
    public sealed class MultiPolygon : Geometry
    {
        internal MultiPolygon(IList polygons, BoundingBox bbox)
        {
            Polygons = polygons.Cast<object>().Select(p => p as Polygon ?? new Polygon((IList)p, null)).ToList();
            BoundingBox = bbox;
        }

        internal List<Polygon> Polygons { get; }

        [JavaMethod("fromLngLats.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromLngLats(IList points) => new MultiPolygon(points, null);

        [JavaMethod("fromLngLats.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromLngLats(IList points, BoundingBox bbox) => new MultiPolygon(points, bbox);

        [JavaMethod("fromPolygon.(Lcom/mapbox/geojson/Polygon;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromPolygon(Polygon polygon) => new MultiPolygon(new List<object> { polygon }, null);

        [JavaMethod("fromPolygon.(Lcom/mapbox/geojson/Polygon;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromPolygon(Polygon polygon, BoundingBox bbox) => new MultiPolygon(new List<object> { polygon }, bbox);

        [JavaMethod("fromPolygons.(Ljava/util/List;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromPolygons(IList polygons) => new MultiPolygon(polygons, null);

        [JavaMethod("fromPolygons.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromPolygons(IList polygons, BoundingBox bbox) => new MultiPolygon(polygons, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/MultiPolygon;")]
        public static MultiPolygon FromJson(string json) => (MultiPolygon)FromNode(Parse(json, "MultiPolygon"));

        [JavaMethod("polygons.()Ljava/util/List;")]
        public IList PolygonList() => Polygons.ToList();

        [JavaMethod("coordinates.()Ljava/util/List;")]
        public IList Coordinates() => Polygons.Select(p => p.Coordinates()).ToList();

        public override string Type() => "MultiPolygon";

        internal override JsonNode ToNode() => WithType("coordinates", Array(Polygons.Select(p => (JsonNode)p.ToArray())));

        [JavaMethod("typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;")]
        public static GoogleGson.TypeAdapter TypeAdapter(GoogleGson.Gson gson) => new GeometryTypeAdapter();
    }

    [JavaClass("com/mapbox/geojson/GeometryCollection")]
    public sealed class GeometryCollection : Geometry
    {
        internal GeometryCollection(IList geometries, BoundingBox bbox)
        {
            Geometries = Items<Geometry>(geometries);
            BoundingBox = bbox;
        }

        internal List<Geometry> Geometries { get; }

        [JavaMethod("fromGeometries.(Ljava/util/List;)Lcom/mapbox/geojson/GeometryCollection;")]
        public static GeometryCollection FromGeometries(IList geometries) => new GeometryCollection(geometries, null);

        [JavaMethod("fromGeometries.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;")]
        public static GeometryCollection FromGeometries(IList geometries, BoundingBox bbox) => new GeometryCollection(geometries, bbox);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/GeometryCollection;")]
        public static GeometryCollection FromGeometry(Geometry geometry) => new GeometryCollection(new List<object> { geometry }, null);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/GeometryCollection;")]
        public static GeometryCollection FromGeometry(Geometry geometry, BoundingBox bbox) => new GeometryCollection(new List<object> { geometry }, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/GeometryCollection;")]
        public static GeometryCollection FromJson(string json) => (GeometryCollection)FromNode(Parse(json, "GeometryCollection"));

        [JavaMethod("geometries.()Ljava/util/List;")]
        public IList GeometryList() => Geometries.ToList();

        public override string Type() => "GeometryCollection";

        internal override JsonNode ToNode() => WithType("geometries", Array(Geometries.Select(g => g.ToNode())));

        [JavaMethod("typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;")]
        public static GoogleGson.TypeAdapter TypeAdapter(GoogleGson.Gson gson) => new GeometryTypeAdapter();
    }

    [JavaClass("com/mapbox/geojson/BoundingBox")]
    public sealed class BoundingBox : Java.Lang.Object
    {
        BoundingBox(Point southwest, Point northeast)
        {
            Southwest = southwest;
            Northeast = northeast;
        }

        internal Point Southwest { get; }

        internal Point Northeast { get; }

        [JavaMethod("southwest.()Lcom/mapbox/geojson/Point;")]
        public Point GetSouthwest() => Southwest;

        [JavaMethod("northeast.()Lcom/mapbox/geojson/Point;")]
        public Point GetNortheast() => Northeast;

        [JavaMethod("fromLngLats.(DDDD)Lcom/mapbox/geojson/BoundingBox;")]
        [JavaMethod("fromCoordinates.(DDDD)Lcom/mapbox/geojson/BoundingBox;")]
        public static BoundingBox FromLngLats(double west, double south, double east, double north)
            => new BoundingBox(Point.FromLngLat(west, south), Point.FromLngLat(east, north));

        [JavaMethod("fromLngLats.(DDDDDD)Lcom/mapbox/geojson/BoundingBox;")]
        [JavaMethod("fromCoordinates.(DDDDDD)Lcom/mapbox/geojson/BoundingBox;")]
        public static BoundingBox FromLngLats(double west, double south, double southwestAltitude, double east, double north, double northEastAltitude)
            => new BoundingBox(Point.FromLngLat(west, south, southwestAltitude), Point.FromLngLat(east, north, northEastAltitude));

        [JavaMethod("fromPoints.(Lcom/mapbox/geojson/Point;Lcom/mapbox/geojson/Point;)Lcom/mapbox/geojson/BoundingBox;")]
        public static BoundingBox FromPoints(Point southwest, Point northeast) => new BoundingBox(southwest, northeast);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/BoundingBox;")]
        public static BoundingBox FromJson(string json) => FromArray((JsonArray)JsonNode.Parse(json));

        /// <summary>
        /// Only a length of exactly six reads altitudes. Any other length is read from its first
        /// four numbers, so five or eight values still give a box and fewer than four throws an
        /// index error. The Mapbox library throws a GeoJsonException for any length but four or
        /// six.
        /// </summary>
        internal static BoundingBox FromArray(JsonArray values) => values.Count == 6
            ? FromLngLats((double)values[0], (double)values[1], (double)values[2], (double)values[3], (double)values[4], (double)values[5])
            : FromLngLats((double)values[0], (double)values[1], (double)values[2], (double)values[3]);

        [JavaMethod("west.()D")]
        public double West() => Southwest.Lon;

        [JavaMethod("south.()D")]
        public double South() => Southwest.Lat;

        [JavaMethod("east.()D")]
        public double East() => Northeast.Lon;

        [JavaMethod("north.()D")]
        public double North() => Northeast.Lat;

        internal JsonArray ToNode() => Southwest.Alt.HasValue && Northeast.Alt.HasValue
            ? new JsonArray(West(), South(), Southwest.Alt.Value, East(), North(), Northeast.Alt.Value)
            : new JsonArray(West(), South(), East(), North());

        [JavaMethod("toJson.()Ljava/lang/String;")]
        public string ToJson() => ToNode().ToJsonString();

        [JavaMethod("typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;")]
        public static GoogleGson.TypeAdapter TypeAdapter(GoogleGson.Gson gson) => new BoundingBoxTypeAdapter();
    }

    [JavaClass("com/mapbox/geojson/Feature")]
    public sealed class Feature : GeoJson
    {
        Feature(Geometry geometry, GoogleGson.JsonObject properties, string id, BoundingBox bbox)
        {
            Geometry = geometry;
            PropertyObject = properties ?? new GoogleGson.JsonObject();
            Id = id;
            BoundingBox = bbox;
        }

        internal Geometry Geometry { get; }
        internal GoogleGson.JsonObject PropertyObject { get; }
        internal string Id { get; }

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromGeometry(Geometry geometry) => new Feature(geometry, null, null, null);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromGeometry(Geometry geometry, BoundingBox bbox) => new Feature(geometry, null, null, bbox);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromGeometry(Geometry geometry, GoogleGson.JsonObject properties) => new Feature(geometry, properties, null, null);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromGeometry(Geometry geometry, GoogleGson.JsonObject properties, BoundingBox bbox) => new Feature(geometry, properties, null, bbox);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Ljava/lang/String;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromGeometry(Geometry geometry, GoogleGson.JsonObject properties, string id) => new Feature(geometry, properties, id, null);

        [JavaMethod("fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Ljava/lang/String;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromGeometry(Geometry geometry, GoogleGson.JsonObject properties, string id, BoundingBox bbox) => new Feature(geometry, properties, id, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Feature;")]
        public static Feature FromJson(string json) => FromNode(Parse(json, "Feature"));

        internal static Feature FromNode(JsonObject json) => new Feature(
            json["geometry"] is JsonObject geometry ? Geometry.FromNode(geometry) : null,
            json["properties"] is JsonObject properties ? new GoogleGson.JsonObject((JsonObject)properties.DeepClone()) : null,
            json["id"]?.ToString(),
            ParseBbox(json));

        [JavaMethod("geometry.()Lcom/mapbox/geojson/Geometry;")]
        public Geometry GetGeometry() => Geometry;

        [JavaMethod("id.()Ljava/lang/String;")]
        public string GetId() => Id;

        [JavaMethod("properties.()Lcom/google/gson/JsonObject;")]
        public GoogleGson.JsonObject Properties() => PropertyObject;

        [JavaMethod("addStringProperty.(Ljava/lang/String;Ljava/lang/String;)V")]
        public void AddStringProperty(string key, string value) => PropertyObject.AddProperty(key, value);

        [JavaMethod("addNumberProperty.(Ljava/lang/String;Ljava/lang/Number;)V")]
        public void AddNumberProperty(string key, double value) => PropertyObject.AddProperty(key, new Java.Lang.Double(value));

        [JavaMethod("addBooleanProperty.(Ljava/lang/String;Ljava/lang/Boolean;)V")]
        public void AddBooleanProperty(string key, bool value) => PropertyObject.AddProperty(key, new Java.Lang.Boolean(value));

        [JavaMethod("addCharacterProperty.(Ljava/lang/String;Ljava/lang/Character;)V")]
        public void AddCharacterProperty(string key, object value) => PropertyObject.AddProperty(key, value?.ToString());

        [JavaMethod("addProperty.(Ljava/lang/String;Lcom/google/gson/JsonElement;)V")]
        public void AddProperty(string key, GoogleGson.JsonElement value) => PropertyObject.Add(key, value);

        [JavaMethod("getStringProperty.(Ljava/lang/String;)Ljava/lang/String;")]
        public string GetStringProperty(string key) => PropertyObject.Get(key)?.AsString;

        [JavaMethod("getNumberProperty.(Ljava/lang/String;)Ljava/lang/Number;")]
        public object GetNumberProperty(string key) => PropertyObject.Get(key) is GoogleGson.JsonElement e && !e.IsJsonNull ? e.AsDouble : null;

        [JavaMethod("getBooleanProperty.(Ljava/lang/String;)Ljava/lang/Boolean;")]
        public object GetBooleanProperty(string key) => PropertyObject.Get(key) is GoogleGson.JsonElement e && !e.IsJsonNull ? e.AsBoolean : null;

        [JavaMethod("getCharacterProperty.(Ljava/lang/String;)Ljava/lang/Character;")]
        public object GetCharacterProperty(string key) => PropertyObject.Get(key)?.AsString?.FirstOrDefault();

        [JavaMethod("getProperty.(Ljava/lang/String;)Lcom/google/gson/JsonElement;")]
        public GoogleGson.JsonElement GetProperty(string key) => PropertyObject.Get(key);

        [JavaMethod("removeProperty.(Ljava/lang/String;)Lcom/google/gson/JsonElement;")]
        public GoogleGson.JsonElement RemoveProperty(string key) => PropertyObject.Remove(key);

        [JavaMethod("hasProperty.(Ljava/lang/String;)Z")]
        public bool HasProperty(string key) => PropertyObject.Has(key);

        [JavaMethod("hasNonNullValueForProperty.(Ljava/lang/String;)Z")]
        public bool HasNonNullValueForProperty(string key) => PropertyObject.Get(key) is GoogleGson.JsonElement e && !e.IsJsonNull;

        public override string Type() => "Feature";

        /// <summary>
        /// Properties are always written here, as an empty object when there are none, whereas the
        /// Mapbox library leaves the properties member out of toJson when the object is empty.
        /// </summary>
        internal override JsonNode ToNode()
        {
            var json = new JsonObject { ["type"] = Type() };
            if (Id != null)
                json["id"] = Id;
            if (BoundingBox != null)
                json["bbox"] = BoundingBox.ToNode();
            json["geometry"] = Geometry?.ToNode();
            json["properties"] = PropertyObject.Node.DeepClone();
            return json;
        }

        [JavaMethod("typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;")]
        public static GoogleGson.TypeAdapter TypeAdapter(GoogleGson.Gson gson) => new GeoJsonTypeAdapter("Feature");
    }

    [JavaClass("com/mapbox/geojson/FeatureCollection")]
    public sealed class FeatureCollection : GeoJson
    {
        FeatureCollection(IEnumerable features, BoundingBox bbox)
        {
            Features = features?.Cast<Feature>().ToList();
            BoundingBox = bbox;
        }

        internal List<Feature> Features { get; }

        [JavaMethod("fromFeatures.([Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;")]
        [JavaMethod("fromFeatures.(Ljava/util/List;)Lcom/mapbox/geojson/FeatureCollection;")]
        public static FeatureCollection FromFeatures(IEnumerable features) => new FeatureCollection(features, null);

        [JavaMethod("fromFeatures.([Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;")]
        [JavaMethod("fromFeatures.(Ljava/util/List;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;")]
        public static FeatureCollection FromFeatures(IEnumerable features, BoundingBox bbox) => new FeatureCollection(features, bbox);

        [JavaMethod("fromFeature.(Lcom/mapbox/geojson/Feature;)Lcom/mapbox/geojson/FeatureCollection;")]
        public static FeatureCollection FromFeature(Feature feature) => new FeatureCollection(new[] { feature }, null);

        [JavaMethod("fromFeature.(Lcom/mapbox/geojson/Feature;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/FeatureCollection;")]
        public static FeatureCollection FromFeature(Feature feature, BoundingBox bbox) => new FeatureCollection(new[] { feature }, bbox);

        [JavaMethod("fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/FeatureCollection;")]
        public static FeatureCollection FromJson(string json)
        {
            var node = Parse(json, "FeatureCollection");
            // A collection with no features member throws here, because Select gets the null
            // array, whereas the Mapbox library reads it with features() returning null.
            return new FeatureCollection(((JsonArray)node["features"]).Select(f => Feature.FromNode((JsonObject)f)).ToList(), ParseBbox(node));
        }

        [JavaMethod("features.()Ljava/util/List;")]
        public IList FeatureList() => Features?.ToList();

        public override string Type() => "FeatureCollection";

        internal override JsonNode ToNode() => WithType("features", Array((Features ?? new List<Feature>()).Select(f => f.ToNode())));

        [JavaMethod("typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;")]
        public static GoogleGson.TypeAdapter TypeAdapter(GoogleGson.Gson gson) => new GeoJsonTypeAdapter("FeatureCollection");
    }
}
