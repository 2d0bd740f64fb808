using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections;

namespace WelbeBex.Xplat
{
    /// <summary>
    /// This class allows you to easily parse, read and write JSON arrays.
    /// </summary>
    public class JSONArray : IEnumerable<object>
    {
        /// <summary>
        /// This is the live storage. Changes made through the implicit JsonArray conversion show up
        /// in this wrapper, and the reverse also holds.
        /// </summary>
        internal JsonArray nativeArray;

        internal JSONArray(JsonArray nativeArray)
        {
            // Every member reads nativeArray without a null check, so this guard is what keeps
            // them from failing later.
            if (nativeArray == null) throw new JSONException("nativeArray can not be null.");
            this.nativeArray = nativeArray;
        }

        /// <inheritdoc cref="JSONArray"/>
        public JSONArray() : this(new JsonArray())
        {
        }

        /// <summary>
        /// Parse and read a JSON array from a text string.
        /// </summary>
        /// <exception cref="JSONException">
        /// Thrown when the <paramref name="jsonString"/> can not be parsed as JSON arrays.
        /// </exception>
        public static JSONArray Parse(string jsonString)
        {
            try
            {
                // A parse error and a non-array root both surface as JSONException: the cast
                // throws InvalidCastException for an object or scalar root, and the catch wraps
                // every exception. A literal "null" parses to a null node, which the constructor
                // then rejects with its own JSONException.
                return new JSONArray((JsonArray)JsonNode.Parse(jsonString));
            }
            catch (Exception e)
            {
                throw new JSONException(e);
            }
        }

        /// <inheritdoc cref="Parse(byte[], Encoding)"/>
        public static JSONArray Parse(byte[] jsonData)
        {
            return Parse(jsonData, Encoding.UTF8);
        }
        
        /// <summary>
        /// Parse and read a JSON array from a chunk of bytes.
        /// </summary>
        /// <param name="jsonData">A JSON array formatted as <see cref="byte"/> data, for example: <code>File.ReadAllBytes("data.dat")</code></param>
        /// <param name="encoding">The <see cref="Encoding"/> of the byte data.</param>
        /// <exception cref="JSONException">
        /// Thrown when the <paramref name="jsonData"/> can not be parsed as a JSON array.
        /// </exception>
        public static JSONArray Parse(byte[] jsonData, Encoding encoding)
        {
            return Parse(jsonData.ToJSON(encoding));
        }

        /// <summary>
        /// Read a JSON array from a text file.
        /// </summary>
        /// <exception cref="JSONException">
        /// Thrown when the read data in the file can not be parsed as a JSON array.
        /// </exception>
        public static JSONArray ReadFromFile(string filePath)
        {
            return ReadFromFile(filePath, Encoding.UTF8);
        }

        /// <inheritdoc cref="ReadFromFile(string)"/>
        /// <param name="encoding">The <see cref="Encoding"/> of the text file.</param>
        public static JSONArray ReadFromFile(string filePath, Encoding encoding)
        {
            return ReadFromFile(new FileInfo(filePath), encoding);
        }

        /// <inheritdoc cref="ReadFromFile(string)"/>
        /// <inheritdoc cref="ReadFromFile(FileInfo, Encoding)"/>
        public static JSONArray ReadFromFile(FileInfo file)
        {
            return ReadFromFile(file, Encoding.UTF8);
        }

        /// <inheritdoc cref="ReadFromFile(string)"/>
        /// <param name="file">The file to be read.</param>
        /// <inheritdoc cref="ReadFromFile(string, Encoding)"/>
        public static JSONArray ReadFromFile(FileInfo file, Encoding encoding)
        {
            return Parse(file.ReadFromFile(encoding));
        }

        /// <summary>
        /// Returns the number of values in the array.
        /// </summary>
        public int Count => nativeArray.Count;

        /// <summary>
        /// Gets the value at the specified index in the array.
        /// </summary>
        public object this[int index] => ((JsonNode)nativeArray[index]).CoerceAsAny();

        /// <summary>
        /// Returns all the values in this array as <see cref="JSONObject"/>.
        /// </summary>
        public IReadOnlyList<JSONObject?> AsObjects()
        {
            // JSON nulls map to null entries, so the result always has Count items, in the same
            // order as the array.
            return nativeArray.Select(value => value == null ? null : value.CoerceAsJSONObject())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="JSONArray"/>.
        /// </summary>
        public IReadOnlyList<JSONArray?> AsArrays()
        {
            return nativeArray.Select(value => value == null ? null : value.CoerceAsJSONArray())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="string"/>.
        /// </summary>
        public IReadOnlyList<string?> AsStrings()
        {
            return nativeArray.Select(value => value == null ? null : value.CoerceAsString())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="bool"/>.
        /// </summary>
        public IReadOnlyList<bool?> AsBools()
        {
            // The cast to bool? is needed so both branches of the conditional have the same
            // nullable type.
            return nativeArray.Select(value => value == null ? null : (bool?)value.CoerceAsBool())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="int"/>.
        /// </summary>
        public IReadOnlyList<int?> AsInts()
        {
            return nativeArray.Select(value => value == null ? null : (int?)value.CoerceAsInt())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="long"/>.
        /// </summary>
        public IReadOnlyList<long?> AsLongs()
        {
            return nativeArray.Select(value => value == null ? null : (long?)value.CoerceAsLong())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="float"/>.
        /// </summary>
        public IReadOnlyList<float?> AsFloats()
        {
            return nativeArray.Select(value => value == null ? null : (float?)value.CoerceAsFloat())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as <see cref="double"/>.
        /// </summary>
        public IReadOnlyList<double?> AsDoubles()
        {
            return nativeArray.Select(value => value == null ? null : (double?)value.CoerceAsDouble())
                .ToList();
        }

        /// <summary>
        /// Returns all the values in this array as dates, read in the given <see cref="JSONDateFormat"/>.
        /// </summary>
        public IReadOnlyList<DateTimeOffset?> AsDates(JSONDateFormat format)
        {
            return nativeArray.Select(value => value == null ? null : (DateTimeOffset?)value.CoerceAsDate(format))
                .ToList();
        }

        /// <summary>
        /// A null node is stored as a JSON null, so null passed to any Add method still adds an
        /// element and raises Count by one.
        /// </summary>
        private void Add(JsonNode? value, int? index = null)
        {
            if (index == null)
            {
                // Inserting at Count appends to the end. An explicit index must lie between 0 and
                // Count, or JsonArray throws ArgumentOutOfRangeException.
                nativeArray.Insert(nativeArray.Count, value);
            }
            else
            {
                nativeArray.Insert(index.Value, value);
            }
        }

        /// <summary>
        /// Adds a <see langword="null"/> value to this array.
        /// </summary>
        public void AddNull(int? index = null)
        {
            Add(null, index);
        }

        /// <summary>
        /// Adds a <see cref="JSONObject"/> to this array.
        /// </summary>
        public void AddObject(JSONObject? value, int? index = null)
        {
            // The value's node is added directly. A node that already has a parent makes JsonArray
            // throw InvalidOperationException.
            Add(value == null ? null : value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a <see cref="JSONArray"/> to this array.
        /// </summary>
        public void AddArray(JSONArray? value, int? index = null)
        {
            Add(value == null ? null : value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a string to this array.
        /// </summary>
        public void AddString(string? value, int? index = null)
        {
            Add(value == null ? null : value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a <see cref="bool"/> to this array.
        /// </summary>
        public void AddBool(bool? value, int? index = null)
        {
            Add(value == null ? null : value.Value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds an <see cref="int"/> to this array.
        /// </summary>
        public void AddInt(int? value, int? index = null)
        {
            Add(value == null ? null : value.Value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a <see cref="long"/> to this array.
        /// </summary>
        public void AddLong(long? value, int? index = null)
        {
            Add(value == null ? null : value.Value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a <see cref="float"/> to this array.
        /// </summary>
        public void AddFloat(float? value, int? index = null)
        {
            Add(value == null ? null : value.Value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a <see cref="double"/> to this array.
        /// </summary>
        public void AddDouble(double? value, int? index = null)
        {
            Add(value == null ? null : value.Value.ToNativeValue(), index);
        }

        /// <summary>
        /// Adds a date to this array, written in the given <see cref="JSONDateFormat"/>.
        /// </summary>
        public void AddDate(DateTimeOffset? value, JSONDateFormat format, int? index = null)
        {
            Add(value == null ? null : value.Value.ToNativeValue(format), index);
        }

        /// <summary>
        /// Removes the object at a particular index.
        /// </summary>
        /// <param name="index">The index to remove from.</param>
        public void Remove(int index)
        {
            // This throws ArgumentOutOfRangeException when index is negative or not less than
            // Count.
            nativeArray.RemoveAt(index);
        }

        /// <summary>
        /// Clears the array.
        /// </summary>
        public void Clear()
        {
            nativeArray.Clear();
        }

        /// <summary>
        /// Converts the JSON array to a string.
        /// </summary>
        public string ToJSONString()
        {
            // The text passes through ProcessJSONString before it is returned, so ToBytes and
            // WriteToFile also write the processed text.
            return nativeArray.ToString().ProcessJSONString();
        }

        /// <inheritdoc cref="ToJSONString"/>
        public byte[] ToBytes()
        {
            // ToBytes always encodes as UTF-8, while reading accepts any encoding. Pass UTF-8 when
            // reading these bytes back.
            return Encoding.UTF8.GetBytes(ToJSONString());
        }

        /// <summary>
        /// Writes this JSON array to a text file.
        /// </summary>
        public void WriteToFile(string filePath)
        {
            WriteToFile(new FileInfo(filePath));
        }

        /// <inheritdoc cref="WriteToFile(string)"/>
        public void WriteToFile(FileInfo file)
        {
            file.WriteToFile(ToJSONString());
        }

        /// <summary>
        /// Figure out if two <see cref="JSONArray"/> are "equivalent".
        /// Equivalence check compares the type of each value in <paramref name="other"/> as
        /// well as the number of values.
        /// </summary>
        public bool IsEquivalent(JSONArray? other)
        {
            var left = this;
            var right = other;

            // Inside an instance method "this" is never null, so these branches act only on
            // whether other is null: a null other gives false.
            if (left == null && right == null)
            {
                return true;
            }

            if (left != null && right == null || left == null && right != null)
            {
                return false;
            }

            var leftList = new List<object?>();
            var rightList = new List<object?>();

            // Each side is enumerated through CoerceAsAny, so the comparison sees wrapped
            // JSONObject and JSONArray values rather than raw nodes.
            foreach (var value in left!)
            {
                leftList.Add(value);
            }

            foreach (var value in right!)
            {
                rightList.Add(value);
            }

            // Arrays of different lengths are never equivalent, even if one is a prefix of the
            // other.
            if (leftList.Count != rightList.Count)
            {
                return false;
            }

            for (var index = 0; index < leftList.Count; index++)
            {
                object? leftValue = leftList[index];
                object? rightValue = rightList[index];

                // Types are compared on the coerced values, so an int and a string at the same
                // position make the arrays differ. Two nulls match because both sides give null.
                if (leftValue?.GetType() != rightValue?.GetType())
                    return false;

                // Nested objects and arrays are compared further; scalars by their values.
                if (leftValue is JSONObject)
                {
                    // The earlier type check guarantees rightValue is also a JSONObject here, so
                    // the cast cannot fail.
                    if (((JSONObject)leftValue).IsEquivalent((JSONObject)rightValue!) == false)
                    {
                        return false;
                    }
                }
                else if (leftValue is JSONArray)
                {
                    if (((JSONArray)leftValue).IsEquivalent((JSONArray)rightValue!) == false)
                    {
                        return false;
                    }
                }
                else if (!Equals(leftValue, rightValue))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Both enumerators yield coerced values in array order. The generic and non-generic forms
        /// must stay in step, because IsEquivalent relies on foreach.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var value in nativeArray)
            {
                yield return value.CoerceAsAny();
            }
        }

        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            foreach (var value in nativeArray)
            {
                yield return value.CoerceAsAny();
            }
        }

        /// <summary>
        /// This operator gives you direct access to the underlying <see cref="JsonArray"/>.
        /// </summary>
        public static implicit operator JsonArray?(JSONArray? value)
        {
            return value?.nativeArray;
        }
    }
}
