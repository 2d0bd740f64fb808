/*
 * Runs one save-and-reopen scenario against both the Android store and the XML file store, then
 * tests removal, clearing, string arrays and secure strings on the Android store alone. It ends
 * with an LRUCache subclass whose entries are sized by the length of their value.
 */
using System;
using System.IO;
using System.Linq;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Droid;
using WelbeBex.Xplat.Generic;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    public class SettingsStoreTests
    {
        /// <summary>
        /// The path is static, so every XML store in this class opens the same file, which lets a
        /// second store read what the first one wrote.
        /// </summary>
        static readonly string xmlPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        static ISettingsStore NewStore(string kind) => kind == "Android" ? new AndroidSettingsStore() : new XMLSettingsStore(xmlPath);

        [Theory]
        [InlineData("Android")]
        [InlineData("XML")]
        public void ValuesAndSecureStringsAreKeptForTheNextStore(string kind)
        {
            var store = NewStore(kind);
            // A fresh key prefix keeps values stored by earlier runs or by the other theory row
            // from affecting these assertions.
            var key = "k" + Guid.NewGuid().ToString("N");

            // Some setters pass synchronously: true and some use the default; the next store is
            // expected to see every value either way.
            store.SetString(key + "s", "walk", synchronously: true);
            store.SetInt(key + "i", 7);
            store.SetBool(key + "b", true);
            store.SetDouble(key + "d", 0.1, synchronously: true);
            store.SetSecureString(key + "secure", "secret");

            // A new store instance shows what was persisted, not what an earlier instance holds in
            // memory.
            var next = NewStore(kind);
            Assert.Equal("walk", next.GetString(key + "s"));
            Assert.Equal(7, next.GetInt(key + "i"));
            Assert.True(next.GetBool(key + "b"));
            Assert.Equal(0.1, next.GetDouble(key + "d"));
            Assert.Equal(3, next.GetInt(key + "missing", 3));
            Assert.Equal("secret", next.GetSecureString(key + "secure"));
        }

        [Fact]
        public void AndroidValuesAreRemovedAndCleared()
        {
            var store = new AndroidSettingsStore();
            store.SetString("walk", "old town");
            store.SetInt("stops", 4);

            store.Remove("walk");
            Assert.False(store.Contains("walk"));
            // After Remove, the given default comes back, while other keys such as "stops" are
            // kept.
            Assert.Equal("none", store.GetString("walk", "none"));
            Assert.Equal(4, store.GetInt("stops"));

            store.Clear();
            // Clear affects persisted data, which a new instance sees as a missing key; GetInt
            // with no default then returns null.
            Assert.Null(new AndroidSettingsStore().GetInt("stops"));
        }

        [Fact]
        public void AndroidStringArraysKeepTheirOrder()
        {
            var store = new AndroidSettingsStore();
            var key = Guid.NewGuid().ToString("N");
            // Twelve entries are written and then replaced by two, and exactly ["x", "y"] is
            // expected back, so no entries from the longer array may remain.
            store.SetStringArray(key, Enumerable.Range(0, 12).Select(i => "v" + i).ToArray());
            store.SetStringArray(key, new[] { "x", "y" });

            Assert.Equal(new[] { "x", "y" }, store.GetStringArray(key));
        }

        [Fact]
        public void AndroidSecureStringsAreClearedTogether()
        {
            var key = Guid.NewGuid().ToString("N");
            new AndroidSettingsStore().SetSecureString(key, "secret");
            new AndroidSettingsStore().SetSecureString(key + "empty", "");

            var reopened = new AndroidSettingsStore();
            // An empty secure string is kept as "" and not turned into null.
            Assert.Equal("", reopened.GetSecureString(key + "empty"));

            // ClearSecureStrings also removes secure strings written through other instances.
            reopened.ClearSecureStrings();
            Assert.Null(new AndroidSettingsStore().GetSecureString(key));
        }

        [Fact]
        public void LRUCacheEvictsTheLeastRecentlyUsedBySize()
        {
            // The cache holds at most 10 units, and each value has size 4. Storing a and b gives a
            // size of 8. Reading a makes it the most recently used, so adding c (which would give
            // 12) evicts b, and the size goes back to 8.
            var cache = new SizedCache(10);
            cache.Put("a", "aaaa");
            cache.Put("b", "bbbb");
            cache.Get("a");
            cache.Put("c", "cccc");

            Assert.Equal("aaaa", cache.Get("a"));
            Assert.Null(cache.Get("b"));
            Assert.Equal(8, cache.Size);
        }

        class SizedCache : LRUCache<string, string>
        {
            public SizedCache(int maxSize) : base(maxSize)
            {
            }

            /// <summary>
            /// Size is measured by the length of the value alone; the key adds nothing.
            /// </summary>
            protected override int SizeOf(string key, string value) => value.Length;
        }
    }
}
