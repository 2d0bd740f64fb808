/*
 * Exercises the GeoJSON binding end to end. Geometries, features, bounding boxes and collections
 * are built from coordinates or parsed from JSON, then read back through their accessors or
 * serialised again and compared as exact strings. The exact-string checks expect compact JSON,
 * with whole-number coordinates written without a decimal point, as in [5,6]. The last test drives
 * the Gson type adapters directly, writing into a StringWriter and reading the text back through a
 * JsonReader.
 */
using System.Linq;
using Com.Mapbox.Geojson;
using Com.Mapbox.Geojson.Gson;
using Xunit;

namespace CultureWalks.Tests.Bindings
{
    /// <summary>
    /// The GeoJSON binding, run through the JNI stand-in against the library's Java side.
    /// </summary>
    public class GeoJsonBindingTests
    {
        [Fact]
        public void GeometriesComeFromCoordinatesAndGoBackToJson()
        {
            var a = Point.FromLngLat(-6.26, 53.34);
            // A third value sets the altitude, which is serialised as a third coordinate, as in
            // [-6.25,53.35,12] below.
            var b = Point.FromLngLat(-6.25, 53.35, 12);
            var line = LineString.FromLngLats(new[] { a, b });
            // The points are given in reverse order, so the longitude check shows that input order
            // is kept: -6.25 before -6.26.
            var points = MultiPoint.FromLngLats(new[] { b, a });
            // The cast gives the list-of-lists shape the polygon factory takes. The ring repeats a
            // at its end to close itself, so it holds four points.
            var polygon = Polygon.FromLngLats(new[] { (System.Collections.Generic.IList<Point>)new[] { a, b, Point.FromLngLat(-6.24, 53.34), a } });

            Assert.Equal((-6.26, 53.34), (a.Longitude(), a.Latitude()));
            Assert.False(a.HasAltitude);
            Assert.Equal(12, b.Altitude());
            Assert.Equal("{\"type\":\"Point\",\"coordinates\":[-6.26,53.34]}", a.ToJson());
            Assert.Equal("{\"type\":\"LineString\",\"coordinates\":[[-6.26,53.34],[-6.25,53.35,12]]}", line.ToJson());
            Assert.Equal(new[] { -6.25, -6.26 }, points.Coordinates().Select(p => p.Longitude()));
            Assert.Equal("Polygon", polygon.Type());
            Assert.Equal(4, polygon.Coordinates()[0].Count);
            Assert.Equal(new[] { 53.34, 53.35 }, line.Coordinates().Select(p => p.Latitude()));
            // A point's coordinates come back as Java doubles, longitude first, so DoubleValue
            // unwraps them.
            Assert.Equal(new[] { -6.26, 53.34 }, a.Coordinates().Select(c => c.DoubleValue()));
        }

        [Fact]
        public void GeometriesAreReadFromJson()
        {
            var line = LineString.FromJson("{\"type\":\"LineString\",\"coordinates\":[[1,2],[3,4]]}");
            var polygon = Polygon.FromJson("{\"type\":\"Polygon\",\"coordinates\":[[[0,0],[1,0],[1,1],[0,0]]]}");
            // Wrapping the single polygon adds one more level of brackets to the JSON and leaves
            // Polygons with one entry.
            var multiPolygon = MultiPolygon.FromPolygon(polygon);

            Assert.Equal(3, line.Coordinates()[1].Longitude());
            // Outer is the first ring; its third point is [1,1], which gives latitude 1.
            Assert.Equal(1, polygon.Outer().Coordinates()[2].Latitude());
            Assert.Equal("{\"type\":\"MultiPolygon\",\"coordinates\":[[[[0,0],[1,0],[1,1],[0,0]]]]}", multiPolygon.ToJson());
            Assert.Single(multiPolygon.Polygons());
            // Reading a LineString document as a Point must throw; the exact exception type is
            // left open.
            Assert.ThrowsAny<System.Exception>(() => Point.FromJson("{\"type\":\"LineString\",\"coordinates\":[]}"));
        }

        [Fact]
        public void FeaturesCarryPropertiesAndAGeometry()
        {
            var feature = Feature.FromGeometry(LineString.FromLngLats(new[] { Point.FromLngLat(1, 2), Point.FromLngLat(3, 4) }));
            feature.AddStringProperty("name", "Old Town");
            // Number properties take a Java number, hence the boxed Integer. The value comes back
            // as a Java number too, read with IntValue.
            feature.AddNumberProperty("stops", new Java.Lang.Integer(4));
            var collection = FeatureCollection.FromFeatures(new[] { feature, Feature.FromJson("{\"type\":\"Feature\",\"geometry\":{\"type\":\"Point\",\"coordinates\":[5,6]},\"properties\":{\"name\":\"Quay\"}}") });

            // Round-trips the whole collection through JSON, so that both the built feature and
            // the parsed one are checked after reading.
            var read = FeatureCollection.FromJson(collection.ToJson());
            var features = read.Features();

            Assert.Equal(2, features.Count);
            Assert.Equal("Old Town", features[0].GetStringProperty("name"));
            Assert.Equal(4, features[0].GetNumberProperty("stops").IntValue());
            Assert.True(features[0].HasProperty("stops"));
            Assert.Equal("LineString", features[0].Geometry().Type());
            Assert.Equal("Quay", features[1].Properties().Get("name").AsString);
            Assert.Equal("{\"type\":\"Point\",\"coordinates\":[5,6]}", features[1].Geometry().ToJson());
        }

        [Fact]
        public void BoundingBoxesAndCollectionsHoldTheirCoordinates()
        {
            var box = BoundingBox.FromLngLats(-6.3, 53.3, -6.2, 53.4);
            // The box is attached as the collection's bbox, which Bbox later returns.
            var collection = GeometryCollection.FromGeometry(MultiPoint.FromLngLats(new[] { Point.FromLngLat(1, 1) }), box);

            Assert.Equal((-6.3, 53.3, -6.2, 53.4), (box.West(), box.South(), box.East(), box.North()));
            Assert.Equal(53.4, box.Northeast().Latitude());
            // A box serialises as a flat array in west, south, east, north order, matching the
            // argument order of FromLngLats.
            Assert.Equal("[-6.3,53.3,-6.2,53.4]", box.ToJson());
            Assert.Equal(-6.2, collection.Bbox().East());
            Assert.Single(collection.Geometries());
            Assert.Equal(53.4, BoundingBox.FromJson(box.ToJson()).North());
        }

        [Fact]
        public void GeometriesGoThroughTheGsonAdapters()
        {
            var factory = GeoJsonAdapterFactory.Create();
            // Asks the factory for the adapter that handles Point, passing the managed type as a
            // Java class wrapped in a TypeToken.
            var adapter = factory.Create(new GoogleGson.Gson(), GoogleGson.Reflect.TypeToken.Get(Java.Lang.Class.FromType(typeof(Point))));
            var text = new Java.IO.StringWriter();

            adapter.Write(new GoogleGson.Stream.JsonWriter(text), Point.FromLngLat(7, 8));
            var read = adapter.Read(new GoogleGson.Stream.JsonReader(new Java.IO.StringReader(text.ToString())));

            Assert.Equal("{\"type\":\"Point\",\"coordinates\":[7,8]}", text.ToString());
            // Read returns a general Java object; GetObject rewraps its handle as a Point without
            // taking ownership of the reference.
            Assert.Equal(8, Java.Lang.Object.GetObject<Point>(read.Handle, Android.Runtime.JniHandleOwnership.DoNotTransfer).Latitude());

            var boxes = new BoundingBoxTypeAdapter();
            var boxText = new Java.IO.StringWriter();
            boxes.Write(new GoogleGson.Stream.JsonWriter(boxText), BoundingBox.FromLngLats(1, 2, 3, 4));
            Assert.Equal("[1,2,3,4]", boxText.ToString());
            Assert.Equal(4, boxes.ReadBoundingBox(new GoogleGson.Stream.JsonReader(new Java.IO.StringReader("[1,2,3,4]"))).North());
        }
    }
}
