/*
 * Wraps a System.Text.Json object node behind typed getters and setters that convert values
 * through extension helpers such as GetValueOrNull, the Coerce methods, ToNativeValue and
 * ToNativeArray. Parsing from text, bytes or files converges on Parse(string), which turns any
 * failure into a JSONException. Typed getters return null when the lookup yields null, and
 * otherwise leave conversion to the coercion helpers. Output goes through ToJSONString, which
 * ToBytes and WriteToFile build on. IsEquivalent compares two objects structurally, recursing into
 * nested objects and arrays instead of comparing whole texts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System;
using System.Text;
using System.IO;
using System.Text.Json;

namespace WelbeBex.Xplat
{
    public class JSONObject
    {
        /// <summary>
        /// The implicit conversion at the bottom hands out this same node, so edits made through
        /// either side are seen by both.
        /// </summary>
        JsonObject nativeObject;

        internal JSONObject(JsonObject nativeObject)
        {
            // Guarantees the wrapped node is never null for the rest of the class.
            if (nativeObject == null) throw new JSONException($"{nameof(nativeObject)} can not be null.");

            this.nativeObject = nativeObject;
        }

        public JSONObject() : this(new JsonObject())
        {
        }

        public static JSONObject Parse(string jsonString)
        {
            try
            {
                // Text that is valid JSON but not an object fails here: "[1]" fails the cast, and
                // "null" parses to null and trips the constructor check. Both are rethrown as
                // JSONException.
                return new JSONObject((JsonObject)JsonNode.Parse(jsonString)!);
            }
            catch (Exception e)
            {
                throw new JSONException(e);
            }
        }

        public static JSONObject Parse(byte[] jsonData)
        {
            // Byte input is decoded as UTF-8 unless an encoding is given.
            return Parse(jsonData, Encoding.UTF8);
        }

        public static JSONObject Parse(byte[] jsonData, Encoding encoding)
        {
            return Parse(jsonData.ToJSON(encoding));
        }

        public static JSONObject ReadFromFile(FileInfo file)
        {
            return JSONObject.ReadFromFile(file, Encoding.UTF8);
        }

        public static JSONObject ReadFromFile(FileInfo file, Encoding encoding)
        {
            return JSONObject.Parse(file.ReadFromFile(encoding));
        }

        public static JSONObject ReadFromFile(string filePath)
        {
            return JSONObject.ReadFromFile(filePath, Encoding.UTF8);
        }

        public static JSONObject ReadFromFile(string filePath, Encoding encoding)
        {
            return JSONObject.ReadFromFile(new FileInfo(filePath), encoding);
        }

        public IList<string> Names
        {
            get
            {
                // Builds a fresh list on every read, in the node's enumeration order; changing the
                // returned list does not touch the object.
                List<string> list = new List<string>();
                foreach (KeyValuePair<string, JsonNode?> kv in this.nativeObject.AsEnumerable())
                {
                    list.Add(kv.Key);
                }
                return list;
            }
        }

        public object? Get(string name)
        {
            // Returns the raw node as an object, without any coercion.
            return nativeObject.GetValueOrNull(name);
        }

        public JSONObject? GetObject(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            // Every typed getter follows this pattern: a null lookup yields null, and the Coerce
            // helper decides how a present value converts or fails.
            return value == null ? null : value.CoerceAsJSONObject();
        }

        public JSONArray? GetArray(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? null : value.CoerceAsJSONArray();
        }

        public string? GetString(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? null : value.CoerceAsString();
        }

        public bool? GetBool(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? (bool?)null : value.CoerceAsBool();
        }

        public int? GetInt(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? (int?)null : value.CoerceAsInt();
        }

        public long? GetLong(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? (long?)null : value.CoerceAsLong();
        }

        public float? GetFloat(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? (float?)null : value.CoerceAsFloat();
        }

        public double? GetDouble(string name)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            return value == null ? (double?)null : value.CoerceAsDouble();
        }

        public DateTimeOffset? GetDate(string name, JSONDateFormat format)
        {
            JsonNode? value = nativeObject.GetValueOrNull(name);
            DateTime? date = value == null ? (DateTime?)null : value.CoerceAsDate(format);
            // The DateTime-to-DateTimeOffset conversion follows the DateTime's Kind: a UTC value
            // gets a zero offset, while a local or unspecified one gets the machine's local
            // offset.
            return date == null ? (DateTimeOffset?)null : (DateTimeOffset)date;
        }

        public IReadOnlyList<JSONObject?>? GetArrayOfObjects(string name)
        {
            // The cast succeeds for an array node; a member that is an object or a scalar throws
            // InvalidCastException, not JSONException.
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            // Null elements stay null in the result, and the result is a new list, so later edits
            // to the node do not show in it.
            return value == null ? null : value.Select((value) => value == null ? null : value.CoerceAsJSONObject()).ToList();
        }

        public IReadOnlyList<JSONArray?>? GetArrayOfArrays(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? null : value.CoerceAsJSONArray()).ToList();
        }

        public IReadOnlyList<string?>? GetArrayOfStrings(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? null : value.CoerceAsString()).ToList();
        }

        public IReadOnlyList<bool?>? GetArrayOfBools(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? (bool?)null : value.CoerceAsBool()).ToList();
        }

        public IReadOnlyList<int?>? GetArrayOfInts(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? (int?)null : value.CoerceAsInt()).ToList();
        }

        public IReadOnlyList<long?>? GetArrayOfLongs(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? (long?)null : value.CoerceAsLong()).ToList();
        }

        public IReadOnlyList<float?>? GetArrayOfFloats(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? (float?)null : value.CoerceAsFloat()).ToList();
        }

        public IReadOnlyList<double?>? GetArrayOfDoubles(string name)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) => value == null ? (double?)null : value.CoerceAsDouble()).ToList();
        }

        public IReadOnlyList<DateTimeOffset?>? GetArrayOfDates(string name, JSONDateFormat format)
        {
            IEnumerable<JsonNode?>? value = (IEnumerable<JsonNode?>?)nativeObject.GetValueOrNull(name);
            return value == null ? null : value.Select((value) =>
            {
                DateTime? date = value == null ? (DateTime?)null : value.CoerceAsDate(format);
                return date == null ? (DateTimeOffset?)null : (DateTimeOffset)date;
            }).ToList();
        }

        public void SetNull(string name)
        {
            // Stores a JSON null: the member still exists and still appears in Names, unlike after
            // Remove.
            nativeObject[name] = null;
        }

        public void SetObject(string name, JSONObject? value)
        {
            // A null value is passed on to ToNativeValue as an extension call on null, so the
            // member is set to whatever that returns for null.
            nativeObject[name] = value.ToNativeValue();
        }

        public void SetArray(string name, JSONArray? value)
        {
            nativeObject[name] = value.ToNativeValue();
        }

        public void SetString(string name, string? value)
        {
            nativeObject[name]  = value.ToNativeValue();
        }

        public void SetBool(string name, bool? value)
        {
            // Boxing to object? sends every scalar setter through the same general ToNativeValue;
            // a nullable with no value boxes to null.
            nativeObject[name] = ((object?)value).ToNativeValue();
        }

        public void SetInt(string name, int? value)
        {
            nativeObject[name] = ((object?)value).ToNativeValue();
        }

        public void SetLong(string name, long? value)
        {
            nativeObject[name] = ((object?)value).ToNativeValue();
        }

        public void SetFloat(string name, float? value)
        {
            nativeObject[name] = ((object?)value).ToNativeValue();
        }

        public void SetDouble(string name, double? value)
        {
            nativeObject[name] = ((object?)value).ToNativeValue();
        }

        public void SetDate(string name, DateTimeOffset? value, JSONDateFormat format)
        {
            // The format is passed through so the date is written in the same form GetDate will be
            // asked to read.
            nativeObject[name] = ((object?)value).ToNativeValue(format);
        }

        public void SetArrayOfObjects(string name, IEnumerable<JSONObject?>? value)
        {
            // Each array setter replaces the whole member; nothing is merged with an existing
            // array.
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfArrays(string name, IEnumerable<JSONArray?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfStrings(string name, IEnumerable<string?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfBools(string name, IEnumerable<bool?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfInts(string name, IEnumerable<int?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfLongs(string name, IEnumerable<long?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfFloats(string name, IEnumerable<float?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfDoubles(string name, IEnumerable<double?>? value)
        {
            nativeObject[name] = value.ToNativeArray();
        }

        public void SetArrayOfDates(string name, IEnumerable<DateTimeOffset?>? value, JSONDateFormat format)
        {
            nativeObject[name] = value.ToNativeArray(format);
        }

        public void Remove(string name)
        {
            // Removing a name that is absent just returns false inside JsonObject; nothing is
            // thrown.
            this.nativeObject.Remove(name);
        }

        public void Clear()
        {
            this.nativeObject.Clear();
        }

        public string ToJSONString()
        {
            // The node's own text is post-processed by ProcessJSONString, so ToBytes and
            // WriteToFile produce that processed form too.
            return this.nativeObject.ToString().ProcessJSONString();
        }

        public byte[] ToBytes()
        {
            // The output is always UTF-8, whatever encoding the object was read with.
            return Encoding.UTF8.GetBytes(this.ToJSONString());
        }

        public void WriteToFile(string filePath)
        {
            WriteToFile(new FileInfo(filePath));
        }

        public void WriteToFile(FileInfo file)
        {
            file.WriteToFile(this.ToJSONString());
        }

        public bool IsEquivalent(JSONObject? other)
        {
            JSONObject? obj1 = this;
            JSONObject? obj2 = other;

            // Since obj1 is this, only a null other reaches the false branch below.
            if (obj1 == null && obj2 == null)
            {
                return true;
            }

            if (obj1 != null && obj2 == null || obj1 == null && obj2 != null)
            {
                return false;
            }

            IList<string> names1 = obj1!.Names;
            IList<string> names2 = obj2!.Names;
            // The count check is a cheap early exit before the set comparisons.
            if (names1.Count != names2.Count)
            {
                return false;
            }

            HashSet<string> uniqueNames1 = new HashSet<string>(names1);
            HashSet<string> uniqueNames2 = new HashSet<string>(names2);
            if (uniqueNames1.Count != names1.Count || uniqueNames2.Count != names2.Count)
            {
                return false;
            }

            // Names are compared as sets, so member order never affects the result.
            if (!uniqueNames1.SetEquals(uniqueNames2))
            {
                return false;
            }

            foreach (string name in names1)
            {
                JsonNode? value1 = obj1.nativeObject.GetValue(name);
                JsonNode? value2 = obj2.nativeObject.GetValue(name);
                if (value1 == null && value2 == null)
                {
                    continue;
                }
                if (value1 != null && value2 == null || value1 == null && value2 != null)
                {
                    return false;
                }
                // A kind mismatch, such as an object against an array, fails here before any
                // content is compared.
                if (value1!.GetType() != value2!.GetType())
                {
                    return false;
                }
                // Leaf values must match in type and in their serialized contents.
                if (value1 is JsonValue && value1.ToJsonString() != value2.ToJsonString())
                {
                    return false;
                }
                if (value1 is JsonObject)
                {
                    // Nested objects are wrapped again through GetObject and compared recursively,
                    // so order is ignored at every depth.
                    JSONObject? objValue1 = obj1.GetObject(name);
                    JSONObject? objValue2 = obj2.GetObject(name);
                    if (!objValue1!.IsEquivalent(objValue2))
                    {
                        return false;
                    }
                }
                if (value1 is JsonArray)
                {
                    // Arrays hand off to JSONArray's own equivalence check.
                    JSONArray? arrValue1 = obj1.GetArray(name);
                    JSONArray? arrValue2 = obj2.GetArray(name);
                    if (!arrValue1!.IsEquivalent(arrValue2))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the wrapped node itself, not a copy; a null wrapper maps to null.
        /// </summary>
        public static implicit operator JsonObject?(JSONObject? value)
        {
            return value?.nativeObject;
        }
    }
}
