// Stand-in for the Mapbox SDK's style types (expressions, layers, sources): a renderer is not
// rebuilt, so these keep what they are given, read it back and write the style JSON of it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Com.Mapbox.Mapboxsdk.Style.Expressions
{
    /// <summary>
    /// A style expression: an operator and its arguments, or a literal value.
    /// </summary>
    public class Expression : Java.Lang.Object
    {
        readonly string op;
        readonly object[] args;

        internal Expression(string op, params object[] args)
        {
            this.op = op;
            this.args = args;
        }

        public static Expression Get(string key) => new Expression("get", key);
        public static Expression Concat(params Expression[] input) => new Expression("concat", input);
        public static Expression Eq(Expression compareOne, Expression compareTwo) => new Expression("==", compareOne, compareTwo);
        public static Expression Neq(Expression compareOne, Expression compareTwo) => new Expression("!=", compareOne, compareTwo);
        public static Expression Zoom() => new Expression("zoom");
        public static Interpolator Linear() => new Interpolator("linear");
        public static Expression Rgba(Java.Lang.Number red, Java.Lang.Number green, Java.Lang.Number blue, Java.Lang.Number alpha) => new Expression("rgba", red, green, blue, alpha);
        public static Expression Interpolate(Interpolator interpolation, Expression number, params Stop[] stops) =>
            new Expression("interpolate", new object[] { interpolation, number }.Concat(stops.SelectMany(s => new[] { s.Input, s.Output })).ToArray());
        public static Stop CreateStop(Java.Lang.Object input, Expression output) => new Stop(input, output);
        public static Expression Literal(string value) => new Expression(null, value);
        public static Expression Literal(Java.Lang.Object value) => new Expression(null, value);
        public static Expression Literal(Java.Lang.Object[] value) => new Expression("literal", (object)value);

        /// <summary>
        /// The value of a literal, else null.
        /// </summary>
        internal object LiteralValue => op == null ? args[0] : op == "literal" ? args[0] : null;

        /// <summary>
        /// Evaluates the expression for a feature's properties, as filters do.
        /// </summary>
        internal JsonNode Evaluate(JsonObject properties) => op switch
        {
            null => ToNode(args[0]),
            "get" => properties?[(string)args[0]]?.DeepClone(),
            "==" => JsonValue.Create(JsonNode.DeepEquals(((Expression)args[0]).Evaluate(properties), ((Expression)args[1]).Evaluate(properties))),
            "!=" => JsonValue.Create(!JsonNode.DeepEquals(((Expression)args[0]).Evaluate(properties), ((Expression)args[1]).Evaluate(properties))),
            "concat" => JsonValue.Create(string.Concat(args.Select(a => ((Expression)a).Evaluate(properties)?.ToString()))),
            _ => ToJsonNode(),
        };

        public JsonNode ToJsonNode() => op == null ? ToNode(args[0]) : new JsonArray(new JsonNode[] { op }.Concat(args.Select(ToNode)).ToArray());

        static JsonNode ToNode(object value) => value switch
        {
            null => null,
            Expression e => e.ToJsonNode(),
            string s => JsonValue.Create(s),
            Java.Lang.String s => JsonValue.Create(s.ToString()),
            Java.Lang.Boolean b => JsonValue.Create(b.BooleanValue),
            Java.Lang.Integer i => JsonValue.Create(i.IntValue()),
            Java.Lang.Number n => JsonValue.Create(n.DoubleValue()),
            object[] array => new JsonArray(array.Select(ToNode).ToArray()),
            _ => JsonValue.Create(value.ToString()),
        };

        public override string ToString() => ToJsonNode()?.ToJsonString() ?? "null";

        public class Interpolator : Expression
        {
            internal Interpolator(string type) : base(type)
            {
            }
        }

        public class Stop : Java.Lang.Object
        {
            internal Stop(Java.Lang.Object input, Expression output)
            {
                Input = input;
                Output = output;
            }

            internal Java.Lang.Object Input { get; }
            internal Expression Output { get; }
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Style.Layers
{
    using Com.Mapbox.Mapboxsdk.Style.Expressions;

    /// <summary>
    /// A layout or paint property: its name and either a value or an expression.
    /// </summary>
    public class PropertyValue : Java.Lang.Object
    {
        public PropertyValue(string name, Java.Lang.Object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public Java.Lang.Object Value { get; }
        public bool IsExpression => Value is Expression e && e.LiteralValue == null;
        public bool IsValue => Value != null && !IsExpression;
        public Expression Expression => Value as Expression;

        public override string ToString() => $"{Name}: {Value}";
    }

    public static class PropertyFactory
    {
        static PropertyValue P(string name, Java.Lang.Object value) => new PropertyValue(name, value);

        /// <summary>
        /// A colour int becomes its rgba() text, as the style specification writes colours.
        /// </summary>
        static PropertyValue Colour(string name, int colour)
        {
            var c = new global::Android.Graphics.Color(colour);
            return P(name, new Java.Lang.String(FormattableString.Invariant($"rgba({c.R}, {c.G}, {c.B}, {c.A / 255.0:0.###})")));
        }

        public static PropertyValue Visibility(string value) => P("visibility", new Java.Lang.String(value));
        public static PropertyValue CircleBlur(Expression value) => P("circle-blur", value);
        public static PropertyValue CircleColor(int value) => Colour("circle-color", value);
        public static PropertyValue CircleRadius(Expression value) => P("circle-radius", value);
        public static PropertyValue CircleStrokeColor(int value) => Colour("circle-stroke-color", value);
        public static PropertyValue CircleStrokeWidth(Expression value) => P("circle-stroke-width", value);
        public static PropertyValue CircleTranslate(Expression value) => P("circle-translate", value);
        public static PropertyValue IconAllowOverlap(Expression value) => P("icon-allow-overlap", value);
        public static PropertyValue IconIgnorePlacement(Expression value) => P("icon-ignore-placement", value);
        public static PropertyValue IconImage(string value) => P("icon-image", new Java.Lang.String(value));
        public static PropertyValue IconImage(Expression value) => P("icon-image", value);
        public static PropertyValue IconOpacity(Expression value) => P("icon-opacity", value);
        public static PropertyValue IconSize(Expression value) => P("icon-size", value);
        public static PropertyValue IconTranslate(Expression value) => P("icon-translate", value);
        public static PropertyValue IconTranslateAnchor(Expression value) => P("icon-translate-anchor", value);
        public static PropertyValue LineCap(Expression value) => P("line-cap", value);
        public static PropertyValue LineColor(int value) => Colour("line-color", value);
        public static PropertyValue LineJoin(Expression value) => P("line-join", value);
        public static PropertyValue LineWidth(Expression value) => P("line-width", value);
        public static PropertyValue RasterOpacity(Expression value) => P("raster-opacity", value);
        public static PropertyValue TextAllowOverlap(Expression value) => P("text-allow-overlap", value);
        public static PropertyValue TextColor(int value) => Colour("text-color", value);
        public static PropertyValue TextColor(Expression value) => P("text-color", value);
        public static PropertyValue TextField(Expression value) => P("text-field", value);
        public static PropertyValue TextHaloBlur(Expression value) => P("text-halo-blur", value);
        public static PropertyValue TextHaloColor(Expression value) => P("text-halo-color", value);
        public static PropertyValue TextHaloWidth(Expression value) => P("text-halo-width", value);
        public static PropertyValue TextIgnorePlacement(Expression value) => P("text-ignore-placement", value);
        public static PropertyValue TextOpacity(Expression value) => P("text-opacity", value);
        public static PropertyValue TextSize(Expression value) => P("text-size", value);
        public static PropertyValue TextTranslate(Expression value) => P("text-translate", value);
        public static PropertyValue TextTranslateAnchor(Expression value) => P("text-translate-anchor", value);
    }

    /// <summary>
    /// A style layer; layers of types the code doesn't name (the base map's fills and
    /// backgrounds) are plain Layers.
    /// </summary>
    public class Layer : Java.Lang.Object
    {
        readonly Dictionary<string, PropertyValue> properties = new Dictionary<string, PropertyValue>();

        internal Layer(string type, string id, string sourceId)
        {
            Type = type;
            Id = id;
            SourceId = sourceId;
        }

        public string Id { get; }
        public string SourceId { get; }
        internal string Type { get; }

        public PropertyValue Visibility => properties.TryGetValue("visibility", out var value) ? value : PropertyFactory.Visibility("visible");

        public void SetProperties(params PropertyValue[] properties)
        {
            foreach (var property in properties)
            {
                this.properties[property.Name] = property;
            }
        }

        internal PropertyValue GetProperty(string name) => properties.TryGetValue(name, out var value) ? value : null;

        /// <summary>
        /// Only the symbol, line and circle layers filter; the others show every feature.
        /// </summary>
        internal Expression FilterExpression { get; set; }
    }

    public class SymbolLayer : Layer
    {
        public SymbolLayer(string layerId, string sourceId) : base("symbol", layerId, sourceId)
        {
        }

        public Expression Filter { get => FilterExpression; set => FilterExpression = value; }
    }

    public class LineLayer : Layer
    {
        public LineLayer(string layerId, string sourceId) : base("line", layerId, sourceId)
        {
        }

        public Expression Filter { get => FilterExpression; set => FilterExpression = value; }
    }

    public class CircleLayer : Layer
    {
        public CircleLayer(string layerId, string sourceId) : base("circle", layerId, sourceId)
        {
        }

        public Expression Filter { get => FilterExpression; set => FilterExpression = value; }
    }

    public class RasterLayer : Layer
    {
        public RasterLayer(string layerId, string sourceId) : base("raster", layerId, sourceId)
        {
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Style.Sources
{
    public class Source : Java.Lang.Object
    {
        internal Source(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>
    /// Keeps the GeoJSON it is given, as text, for the map's feature queries.
    /// </summary>
    public class GeoJsonSource : Source
    {
        public GeoJsonSource(string id, Com.Mapbox.Geojson.IGeoJson geoJson) : base(id)
        {
            SetGeoJson(geoJson);
        }

        internal string Json { get; private set; }

        /// <summary>
        /// Unlike the SDK, which hands the GeoJSON to its native renderer, this stub only keeps the
        /// serialized text in Json; a null argument leaves Json null.
        /// </summary>
        public void SetGeoJson(Com.Mapbox.Geojson.IGeoJson geoJson) => Json = geoJson?.ToJson();
    }

    public class TileSet : Java.Lang.Object
    {
        public TileSet(string tilejson, params string[] tiles)
        {
            TileJson = tilejson;
            Tiles = tiles;
        }

        public string TileJson { get; }
        public string[] Tiles { get; }
    }

    public class RasterSource : Source
    {
        public RasterSource(string id, string uri, int tileSize) : base(id)
        {
            Uri = uri;
            TileSize = tileSize;
        }

        public RasterSource(string id, TileSet tileSet, int tileSize) : base(id)
        {
            TileSet = tileSet;
            TileSize = tileSize;
        }

        public string Uri { get; }
        public TileSet TileSet { get; }
        public int TileSize { get; }
    }
}
