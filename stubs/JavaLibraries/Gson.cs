// Stand-in for Gson (com.google.gson) as its Xamarin binding shows it (GoogleGson.*): a JSON
// tree (JsonElement, JsonObject, JsonPrimitive, JsonNull), readers and writers over text, type
// tokens, and type adapters that read and write values as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Runtime;
using Java.Interop;

namespace GoogleGson
{
    [JavaClass("com/google/gson/Gson")]
    public class Gson : Java.Lang.Object
    {
    }

    public interface ITypeAdapterFactory : IJavaObject
    {
        TypeAdapter Create(Gson gson, Reflect.TypeToken type);
    }

    /// <summary>
    /// Reads a value from JSON and writes one as JSON.
    /// </summary>
    public abstract class TypeAdapter : Java.Lang.Object
    {
        protected TypeAdapter()
        {
        }

        protected TypeAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Java.Lang.Object Read(Stream.JsonReader reader);

        public abstract void Write(Stream.JsonWriter writer, Java.Lang.Object value);
    }

    /// <summary>
    /// A JSON value, held as a System.Text.Json node.
    /// </summary>
    [JavaClass("com/google/gson/JsonElement")]
    public abstract class JsonElement : Java.Lang.Object
    {
        internal abstract JsonNode Node { get; }

        public bool IsJsonNull => Node == null;

        public bool IsJsonObject => Node is JsonObject;

        /// <summary>
        /// Calling this on an object gives its JSON text in this stub, unlike Gson, which throws
        /// UnsupportedOperationException.
        /// </summary>
        public string AsString => Node is JsonValue value && value.TryGetValue<string>(out var text) ? text : Node?.ToJsonString();

        public int AsInt => (int)AsDouble;

        public long AsLong => (long)AsDouble;

        public double AsDouble => Node is JsonValue value && value.TryGetValue<string>(out var text)
            ? double.Parse(text, CultureInfo.InvariantCulture)
            : Node.GetValue<double>();

        public bool AsBoolean => Node.GetValue<bool>();

        public Java.Lang.Number AsNumber => new Java.Lang.Double(AsDouble);

        public override string ToString() => Node?.ToJsonString() ?? "null";

        /// <summary>
        /// A JSON array is wrapped as a JsonPrimitive here, unlike Gson, which has a JsonArray type
        /// for it.
        /// </summary>
        internal static JsonElement Wrap(JsonNode node) => node switch
        {
            null => JsonNull.Instance,
            System.Text.Json.Nodes.JsonObject obj => new JsonObject(obj),
            _ => new JsonPrimitive(node),
        };
    }

    public sealed class JsonNull : JsonElement
    {
        public static JsonNull Instance { get; } = new JsonNull();

        internal override JsonNode Node => null;
    }

    public sealed class JsonPrimitive : JsonElement
    {
        internal JsonPrimitive(JsonNode node)
        {
            Node = node;
        }

        internal override JsonNode Node { get; }
    }

    /// <summary>
    /// An object of named JSON values.
    /// </summary>
    [JavaClass("com/google/gson/JsonObject")]
    public sealed class JsonObject : JsonElement
    {
        readonly System.Text.Json.Nodes.JsonObject members;

        public JsonObject() : this(new System.Text.Json.Nodes.JsonObject())
        {
        }

        internal JsonObject(System.Text.Json.Nodes.JsonObject members)
        {
            this.members = members;
        }

        internal override JsonNode Node => members;

        public bool Has(string memberName) => members.ContainsKey(memberName);

        public JsonElement Get(string memberName) => members.TryGetPropertyValue(memberName, out var value) ? Wrap(value) : null;

        /// <summary>
        /// This returns a copy of the keys, unlike Gson, whose key set is a live view of the
        /// object's members.
        /// </summary>
        public ICollection<string> KeySet() => members.Select(m => m.Key).ToList();

        public int Size() => members.Count;

        /// <summary>
        /// The value is deep-copied here, so later changes to the added element do not show up in
        /// this object; Gson stores the same element.
        /// </summary>
        public void Add(string property, JsonElement value) => members[property] = value?.Node?.DeepClone();

        public void AddProperty(string property, string value) => members[property] = value;

        /// <summary>
        /// Any number is stored as a double here, so a long above 2^53 loses precision; Gson keeps
        /// the Number it was given.
        /// </summary>
        public void AddProperty(string property, Java.Lang.Number value) => members[property] = value?.DoubleValue();

        public void AddProperty(string property, Java.Lang.Boolean value) => members[property] = value?.BooleanValue;

        public JsonElement Remove(string property)
        {
            var removed = Get(property);
            members.Remove(property);
            return removed;
        }
    }
}

namespace GoogleGson.Reflect
{
    /// <summary>
    /// Names the Java type an adapter is asked for.
    /// </summary>
    [JavaClass("com/google/gson/reflect/TypeToken")]
    public class TypeToken : Java.Lang.Object
    {
        TypeToken(string javaClass)
        {
            JavaClassName = javaClass;
        }

        public string JavaClassName { get; }

        public static TypeToken Get(Java.Lang.Class type) => new TypeToken(type.Name);
    }
}

namespace GoogleGson.Stream
{
    /// <summary>
    /// Reads the JSON text it was given, one value at a time.
    /// </summary>
    [JavaClass("com/google/gson/stream/JsonReader")]
    public class JsonReader : Java.Lang.Object
    {
        readonly Queue<JsonNode> values;

        public JsonReader(Java.IO.Reader reader)
        {
            // This stub reads and parses the whole input when it is constructed and holds it as
            // one value, so the first NextValue returns the entire document and any later call
            // throws because the queue is empty; Gson's JsonReader instead reads the input lazily,
            // token by token.
            values = new Queue<JsonNode>(new[] { JsonNode.Parse(reader.ReadToEnd()) });
        }

        internal JsonNode NextValue() => values.Dequeue();
    }

    /// <summary>
    /// Writes JSON values to the writer it was given.
    /// </summary>
    [JavaClass("com/google/gson/stream/JsonWriter")]
    public class JsonWriter : Java.Lang.Object
    {
        readonly Java.IO.Writer writer;

        public JsonWriter(Java.IO.Writer writer)
        {
            this.writer = writer;
        }

        internal void Value(JsonNode node) => writer.Write(node?.ToJsonString() ?? "null");

        public void Flush() => writer.Flush();
    }
}
