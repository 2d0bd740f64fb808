/*
 * Bridges the library's JSONObject and JSONArray wrappers and System.Text.Json nodes in both
 * directions. The Coerce methods read a node either as the wanted kind or from text or numbers
 * that can stand for it, and throw JSONException carrying the node's JSON text when they can't.
 * Whole-number reads funnel through a decimal parse, which keeps range checks exact. ISO 8601
 * dates are split into parts by a regex. ToNativeValue writes scalars over serialized JSON
 * elements and dispatches boxed values by runtime type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace WelbeBex.Xplat
{
    /// <summary>
    /// Conversions between JSONObject/JSONArray values and System.Text.Json nodes. The Coerce
    /// methods read a node as the asked-for type where its value allows (a number from a string,
    /// a string from a number, and so on) and throw JSONException where it doesn't.
    /// </summary>
    internal static class JSONExtensions
    {
        /// <summary>
        /// Groups are numbered as ISO8601DateValueCaptureGroup names them.
        /// </summary>
        static readonly Regex iso8601 = new Regex(
            @"^([\+-]?\d{4}(?!\d{2}\b))((-?)((0[1-9]|1[0-2])(\3([12]\d|0[1-9]|3[01]))?|W([0-4]\d|5[0-2])(-?[1-7])?|(00[1-9]|0[1-9]\d|[12]\d{2}|3([0-5]\d|6[1-6])))([T\s]((([01]\d|2[0-3])((:?)[0-5]\d)?|24\:?00)([\.,]\d+(?!:))?)?(\17[0-5]\d([\.,]\d+)?)?([zZ]|([\+-])([01]\d|2[0-3]):?([0-5]\d)?)?)?)?$");

        /// <summary>
        /// Group 1 is milliseconds since the Unix epoch and group 2 an optional sign with four
        /// offset digits, as in "/Date(1000+0200)/"; only group 1 is read back.
        /// </summary>
        static readonly Regex microsoftWCF = new Regex(@"^/Date\((-?\d+)([\+-]\d{4})?\)/$");

        /// <summary>
        /// Relaxed escaping leaves non-ASCII and HTML-sensitive characters as they are, and without
        /// indenting the output is on one line.
        /// </summary>
        static readonly JsonSerializerOptions compact = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Decoding keeps a leading byte order mark as the character U+FEFF, so it is trimmed and
        /// the text starts at the JSON itself.
        /// </summary>
        public static string ToJSON(this byte[] data, Encoding encoding) => encoding.GetString(data).TrimStart('\uFEFF');

        public static string ReadFromFile(this FileInfo file, Encoding encoding) => File.ReadAllText(file.FullName, encoding);

        public static void WriteToFile(this FileInfo file, string text) => File.WriteAllText(file.FullName, text);

        /// <summary>
        /// Rewrites a node's indented text as compact JSON, leaving non-ASCII text unescaped.
        /// </summary>
        public static string ProcessJSONString(this string json) => JsonNode.Parse(json)?.ToJsonString(compact) ?? "null";

        /// <summary>
        /// A property that is present with JSON null also gives null, so this result can't tell it
        /// from a missing one.
        /// </summary>
        public static JsonNode? GetValueOrNull(this JsonObject obj, string name) => obj.TryGetPropertyValue(name, out var value) ? value : null;

        public static JsonNode? GetValue(this JsonObject obj, string name) => obj[name];

        static JSONException CantCoerce(JsonNode node, string type) => new JSONException($"Can't read {node.ToJsonString()} as {type}.");

        /// <summary>
        /// Only string values give text here. Numbers, booleans, objects and arrays give null,
        /// which tells the Coerce methods not to parse.
        /// </summary>
        static string? StringValue(JsonNode node) => node is JsonValue && node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : null;

        public static JSONObject CoerceAsJSONObject(this JsonNode node)
        {
            if (node is JsonObject obj)
                return new JSONObject(obj);
            // A string holding JSON object text is parsed, so an object stored as a string value
            // still reads as an object.
            if (StringValue(node) is string text)
                return JSONObject.Parse(text);
            throw CantCoerce(node, "an object");
        }

        public static JSONArray CoerceAsJSONArray(this JsonNode node)
        {
            if (node is JsonArray array)
                return new JSONArray(array);
            if (StringValue(node) is string text)
                return JSONArray.Parse(text);
            throw CantCoerce(node, "an array");
        }

        /// <summary>
        /// Non-strings give their JSON text: 12 gives "12", true gives "true", and an object gives
        /// its serialized form.
        /// </summary>
        public static string CoerceAsString(this JsonNode node) => StringValue(node) ?? node.ToJsonString();

        public static bool CoerceAsBool(this JsonNode node)
        {
            switch (node.GetValueKind())
            {
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    // Any nonzero number is true, so 0.5 is true and 0 is false.
                    return node.CoerceAsDouble() != 0;
                case JsonValueKind.String:
                    // Strings take "true" or "false" in any case, or numeric text such as "0" or "
                    // 2 " after trimming. Null, objects and arrays fall through to the throw.
                    var text = node.GetValue<string>().Trim();
                    if (bool.TryParse(text, out var value))
                        return value;
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        return number != 0;
                    break;
            }
            throw CantCoerce(node, "a bool");
        }

        /// <summary>
        /// Decimal is the shared path for whole-number reads, so the range checks below compare
        /// exact values. True and false read as 1 and 0, and numbers parse with exponents allowed,
        /// so 1e3 gives 1000.
        /// </summary>
        static decimal CoerceAsNumber(JsonNode node, string type)
        {
            switch (node.GetValueKind())
            {
                case JsonValueKind.True:
                    return 1;
                case JsonValueKind.False:
                    return 0;
                case JsonValueKind.Number:
                    // A number beyond decimal's range, such as 1e300, fails to parse here and
                    // throws.
                    if (decimal.TryParse(node.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        return number;
                    break;
                case JsonValueKind.String:
                    if (decimal.TryParse(node.GetValue<string>().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        return number;
                    break;
            }
            throw CantCoerce(node, type);
        }

        public static int CoerceAsInt(this JsonNode node)
        {
            var number = CoerceAsNumber(node, "an int");
            // The range is checked before casting because the cast would throw OverflowException
            // out of range. The cast drops any fraction toward zero, so 2.9 gives 2 and -2.9 gives
            // -2.
            return number >= int.MinValue && number <= int.MaxValue ? (int)number : throw CantCoerce(node, "an int");
        }

        public static long CoerceAsLong(this JsonNode node)
        {
            var number = CoerceAsNumber(node, "a long");
            return number >= long.MinValue && number <= long.MaxValue ? (long)number : throw CantCoerce(node, "a long");
        }

        /// <summary>
        /// Floats and doubles also read numbers too large for a decimal.
        /// </summary>
        public static double CoerceAsDouble(this JsonNode node)
        {
            // Numbers and strings try a double parse first, which reaches past decimal's range.
            // Anything that fails, such as true or false, goes to CoerceAsNumber, which maps
            // booleans to 1 and 0 and throws for the rest.
            var text = node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>().Trim() : node.ToJsonString();
            return node.GetValueKind() is JsonValueKind.Number or JsonValueKind.String && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                ? value
                : (double)CoerceAsNumber(node, "a double");
        }

        public static float CoerceAsFloat(this JsonNode node) => (float)node.CoerceAsDouble();

        /// <summary>
        /// Unix times and Microsoft WCF dates give UTC; an ISO 8601 time with an offset gives UTC,
        /// and one without gives an unspecified kind.
        /// </summary>
        public static DateTime CoerceAsDate(this JsonNode node, JSONDateFormat format)
        {
            try
            {
                switch (format)
                {
                    case JSONDateFormat.UnixEpochSeconds:
                        // Fractional seconds are kept to the millisecond: 1.5 gives 1500
                        // milliseconds, and 1.0004 rounds to 1000.
                        return DateTimeOffset.FromUnixTimeMilliseconds((long)Math.Round(node.CoerceAsDouble() * 1000)).UtcDateTime;
                    case JSONDateFormat.UnixEpochMilliseconds:
                        // Milliseconds go through CoerceAsLong, so a fraction is dropped: 1500.9
                        // gives 1500.
                        return DateTimeOffset.FromUnixTimeMilliseconds(node.CoerceAsLong()).UtcDateTime;
                    case JSONDateFormat.MicrosoftWCF:
                        var wcf = microsoftWCF.Match(node.CoerceAsString());
                        // The offset group is matched but not applied; the milliseconds alone give
                        // the UTC time.
                        if (wcf.Success)
                            return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(wcf.Groups[1].Value, CultureInfo.InvariantCulture)).UtcDateTime;
                        break;
                    default:
                        if (ParseISO8601(node.CoerceAsString()) is DateTime date)
                            return date;
                        break;
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Out-of-range values from the conversions surface as JSONException. Examples are
                // milliseconds outside DateTimeOffset's range, or a matched day that its month
                // lacks, such as day 30 of month 02.
                throw new JSONException(e);
            }
            throw CantCoerce(node, $"a {format} date");
        }

        static DateTime? ParseISO8601(string text)
        {
            var match = iso8601.Match(text.Trim());
            if (!match.Success)
                return null;

            string Group(ISO8601DateValueCaptureGroup group) => match.Groups[(int)group].Value;
            // Unmatched groups are empty and give the default. Leading colons are dropped, so a
            // part captured with its separator still parses.
            int Number(ISO8601DateValueCaptureGroup group, int defaultValue) =>
                Group(group) is string value && value.Length > 0 ? int.Parse(value.TrimStart(':'), CultureInfo.InvariantCulture) : defaultValue;

            var year = Number(ISO8601DateValueCaptureGroup.Year, 1);
            // Week dates, ordinal dates and calendar dates are tried in that order. An ordinal day
            // counts from January 1, so day 032 adds 31 days and gives February 1.
            DateTime date;
            if (Group(ISO8601DateValueCaptureGroup.WeekOfYear).Length > 0)
            {
                var weekday = match.Groups[9].Value.TrimStart('-');
                // ISO weekdays run from 1 for Monday to 7 for Sunday. The % 7 maps 7 to
                // DayOfWeek.Sunday (0) and leaves 1 to 6 as they are, and a missing weekday means
                // Monday.
                date = ISOWeek.ToDateTime(year, Number(ISO8601DateValueCaptureGroup.WeekOfYear, 1),
                    weekday.Length > 0 ? (DayOfWeek)(int.Parse(weekday, CultureInfo.InvariantCulture) % 7) : DayOfWeek.Monday);
            }
            else if (Group(ISO8601DateValueCaptureGroup.DayOfYear).Length > 0)
                date = new DateTime(year, 1, 1).AddDays(Number(ISO8601DateValueCaptureGroup.DayOfYear, 1) - 1);
            else
                date = new DateTime(year, Number(ISO8601DateValueCaptureGroup.Month, 1), Number(ISO8601DateValueCaptureGroup.Day, 1));

            // "24:00" is the end of the day, so the hour is taken from the text rather than the
            // hour group, which only matches 00 to 23.
            var hourText = match.Groups[14].Value;
            // The seconds text loses as many leading characters as the time separator captured,
            // and a comma becomes a point. With ":" as separator, ":30,5" gives 30.5 s, which is
            // 305,000,000 ticks. Hour 24 adds a full day, landing on the next midnight.
            var second = Group(ISO8601DateValueCaptureGroup.Second);
            date = date
                .AddHours(hourText.StartsWith("24") ? 24 : Number(ISO8601DateValueCaptureGroup.Hour, 0))
                .AddMinutes(Number(ISO8601DateValueCaptureGroup.Minute, 0))
                .AddTicks(second.Length > 0
                    ? (long)(decimal.Parse(second.Substring(Group(ISO8601DateValueCaptureGroup.TimeSeparator).Length).Replace(',', '.'), CultureInfo.InvariantCulture) * TimeSpan.TicksPerSecond)
                    : 0);

            var offset = Group(ISO8601DateValueCaptureGroup.Offset);
            if (offset.Length == 0)
                return date;
            // The sign applies to the whole span, so "-05:30" gives minus 5 h 30 min, and
            // UtcDateTime subtracts it: 10:00 at +02:00 becomes 08:00 UTC. Offsets past 14 hours
            // make DateTimeOffset throw ArgumentOutOfRangeException, which CoerceAsDate turns into
            // JSONException.
            var offsetSpan = offset is "Z" or "z"
                ? TimeSpan.Zero
                : new TimeSpan(Number(ISO8601DateValueCaptureGroup.OffsetHours, 0), Number(ISO8601DateValueCaptureGroup.OffsetMinutes, 0), 0)
                    * (Group(ISO8601DateValueCaptureGroup.OffsetSign) == "-" ? -1 : 1);
            return new DateTimeOffset(date, offsetSpan).UtcDateTime;
        }

        /// <summary>
        /// JSONObject, JSONArray, string, bool, number and date values; null gives JSON null.
        /// </summary>
        public static object? CoerceAsAny(this JsonNode? node)
        {
            switch (node)
            {
                case null:
                    return null;
                case JsonObject obj:
                    return new JSONObject(obj);
                case JsonArray array:
                    return new JSONArray(array);
            }
            switch (node.GetValueKind())
            {
                case JsonValueKind.String:
                    return node.GetValue<string>();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Number:
                    // Whole numbers that fit a long stay long, so 42 gives 42L. Values such as
                    // 1.5, 1e3, or an integer past long's range come back as double.
                    return long.TryParse(node.ToJsonString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var integer) ? integer : node.CoerceAsDouble();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Values are made as parsed ones are, over a JSON element, so a set value and a parsed
        /// one have the same node type.
        /// </summary>
        static JsonNode Element<T>(T value) => JsonValue.Create(JsonSerializer.SerializeToElement(value));

        public static JsonNode? ToNativeValue(this JSONObject? value) => (JsonObject?)value;

        public static JsonNode? ToNativeValue(this JSONArray? value) => (JsonArray?)value;

        public static JsonNode? ToNativeValue(this string? value) => value == null ? null : Element(value);

        public static JsonNode ToNativeValue(this bool value) => Element(value);

        public static JsonNode ToNativeValue(this int value) => Element(value);

        public static JsonNode ToNativeValue(this long value) => Element(value);

        public static JsonNode ToNativeValue(this float value) => Element(value);

        public static JsonNode ToNativeValue(this double value) => Element(value);

        public static JsonNode ToNativeValue(this DateTimeOffset value, JSONDateFormat format)
        {
            switch (format)
            {
                case JSONDateFormat.UnixEpochSeconds:
                    // Only whole seconds are written; the sub-second part is dropped.
                    return Element(value.ToUnixTimeSeconds());
                case JSONDateFormat.UnixEpochMilliseconds:
                    return Element(value.ToUnixTimeMilliseconds());
                case JSONDateFormat.MicrosoftWCF:
                    var offset = value.Offset;
                    // Duration makes the span positive so the sign is written once. An offset of
                    // -05:30 gives "/Date(ms-0530)/" with the milliseconds in front, and a zero
                    // offset gives "+0000".
                    return Element($"/Date({value.ToUnixTimeMilliseconds()}{(offset < TimeSpan.Zero ? "-" : "+")}{offset.Duration():hhmm})/");
                default:
                    return Element(value.ToString("o", CultureInfo.InvariantCulture));
            }
        }

        public static JsonNode? ToNativeValue(this object? value, JSONDateFormat format = JSONDateFormat.ISO8601DateTime)
        {
            switch (value)
            {
                case null:
                    return null;
                case JsonNode node:
                    return node;
                case JSONObject obj:
                    return obj.ToNativeValue();
                case JSONArray array:
                    return array.ToNativeValue();
                case string text:
                    return text.ToNativeValue();
                case bool flag:
                    return flag.ToNativeValue();
                case int number:
                    return number.ToNativeValue();
                case long number:
                    return number.ToNativeValue();
                case float number:
                    return number.ToNativeValue();
                case double number:
                    return number.ToNativeValue();
                case DateTimeOffset date:
                    return date.ToNativeValue(format);
                // DateTime converts through DateTimeOffset's implicit conversion, which gives UTC
                // times a zero offset and other times the local zone's offset.
                case DateTime date:
                    return ((DateTimeOffset)date).ToNativeValue(format);
                default:
                    // Types without a case, such as decimal or short, aren't widened and throw.
                    throw new JSONException($"{value.GetType()} can't be stored as JSON.");
            }
        }

        /// <summary>
        /// Each item is boxed so the object overload picks its case by runtime type, and null items
        /// become JSON null entries.
        /// </summary>
        public static JsonArray? ToNativeArray<T>(this IEnumerable<T>? values, JSONDateFormat format = JSONDateFormat.ISO8601DateTime)
            => values == null ? null : new JsonArray(values.Select(value => ((object?)value).ToNativeValue(format)).ToArray());
    }
}
