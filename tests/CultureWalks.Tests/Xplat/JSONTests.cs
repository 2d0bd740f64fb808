/*
 * Tests JSONObject and JSONArray: typed getters that convert between strings, numbers and
 * booleans, dates in four formats, round trips through text and through files, and parsing that
 * rejects text whose top-level shape is wrong.
 */
using System;
using System.IO;
using WelbeBex.Xplat;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    public class JSONTests
    {
        [Fact]
        public void TypedGettersCoerceValues()
        {
            var json = JSONObject.Parse("{\"count\":\"12\",\"flag\":1,\"code\":34,\"ratio\":\"0.5\",\"none\":null,\"walk\":{\"name\":\"Old Town\"},\"stops\":[1,\"2\",null]}");

            // The string "12" reads as the int 12, the number 1 as true, and the number 34 as the
            // string "34"; a JSON null and a missing key both give null rather than throwing.
            Assert.Equal(12, json.GetInt("count"));
            Assert.True(json.GetBool("flag"));
            Assert.Equal("34", json.GetString("code"));
            Assert.Equal(0.5, json.GetDouble("ratio"));
            Assert.Null(json.GetString("none"));
            Assert.Null(json.GetInt("missing"));
            Assert.Equal("Old Town", json.GetObject("walk").GetString("name"));
            Assert.Equal(new int?[] { 1, 2, null }, json.GetArrayOfInts("stops"));
            // A string that can't be converted to a number throws JSONException instead of
            // returning null.
            Assert.Throws<JSONException>(() => json.GetObject("walk").GetInt("name"));
        }

        /// <summary>
        /// Every row encodes the same instant as 1700000000 epoch seconds, written as seconds,
        /// milliseconds, extended and basic ISO 8601, a +01:30 local time, and the WCF form with a
        /// +0100 offset.
        /// </summary>
        [Theory]
        [InlineData(JSONDateFormat.UnixEpochSeconds, "1700000000")]
        [InlineData(JSONDateFormat.UnixEpochMilliseconds, "1700000000000")]
        [InlineData(JSONDateFormat.ISO8601DateTime, "\"2023-11-14T22:13:20Z\"")]
        [InlineData(JSONDateFormat.ISO8601DateTime, "\"2023-11-14T23:43:20+01:30\"")]
        [InlineData(JSONDateFormat.ISO8601DateTime, "\"20231114T221320.000Z\"")]
        [InlineData(JSONDateFormat.MicrosoftWCF, "\"/Date(1700000000000+0100)/\"")]
        public void DatesAreReadInEachFormat(JSONDateFormat format, string value)
        {
            var json = JSONObject.Parse("{\"at\":" + value + "}");

            // DateTimeOffset equality compares UTC instants, so rows with a non-zero offset still
            // match the UTC value.
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1700000000), json.GetDate("at", format));
        }

        [Theory]
        [InlineData(JSONDateFormat.UnixEpochSeconds)]
        [InlineData(JSONDateFormat.UnixEpochMilliseconds)]
        [InlineData(JSONDateFormat.ISO8601DateTime)]
        [InlineData(JSONDateFormat.MicrosoftWCF)]
        public void DatesRoundTripInEachFormat(JSONDateFormat format)
        {
            // The +2 hour offset can't survive the epoch formats, but equality compares instants,
            // so every format is expected to give back the same moment.
            var date = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(2));
            var json = new JSONObject();
            json.SetDate("at", date, format);

            Assert.Equal(date, JSONObject.Parse(json.ToJSONString()).GetDate("at", format));
        }

        [Fact]
        public void ObjectsAndArraysRoundTripThroughTextAndFiles()
        {
            var json = new JSONObject();
            json.SetString("name", "Café walk");
            json.SetInt("stops", 4);
            json.SetArrayOfStrings("tags", new[] { "art", null });
            var inner = new JSONArray();
            inner.AddBool(true);
            json.SetArray("inner", inner);
            // A GUID file name in the temp folder keeps parallel runs apart, and the file is
            // deleted before the assertions so that a failure doesn't leave it behind.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

            json.WriteToFile(path);
            var read = JSONObject.ReadFromFile(path);
            File.Delete(path);

            // The expected text keeps keys in insertion order with no whitespace, writes "é"
            // unescaped and writes the null array entry as null.
            Assert.Equal("{\"name\":\"Café walk\",\"stops\":4,\"tags\":[\"art\",null],\"inner\":[true]}", json.ToJSONString());
            Assert.True(read.IsEquivalent(json));
            // Replacing "4" changes only the stops number, and replacing "art" changes one tag
            // inside an array, so IsEquivalent has to notice differences in numbers and in nested
            // arrays.
            Assert.False(read.IsEquivalent(JSONObject.Parse(json.ToJSONString().Replace("4", "5"))));
            Assert.False(read.IsEquivalent(JSONObject.Parse(json.ToJSONString().Replace("art", "park"))));
            Assert.Equal("Café walk", read.GetString("name"));
            Assert.Equal(true, read.GetArray("inner")[0]);
        }

        [Fact]
        public void InvalidTextThrowsJSONException()
        {
            // Parse on JSONObject needs an object at the top level, so an array is rejected; the
            // truncated "{" is rejected by JSONArray.
            Assert.Throws<JSONException>(() => JSONObject.Parse("[1, 2]"));
            Assert.Throws<JSONException>(() => JSONArray.Parse("{"));
        }
    }
}
