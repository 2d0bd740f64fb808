/*
 * Stores items in a ConcurrentDictionary, so gets, puts and removals need no lock when called from
 * several threads; nothing here bounds its size.
 */
using System.Collections.Concurrent;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// Images kept in memory by cache key until removed or purged.
    /// </summary>
    internal class MemoryCache<TImage> where TImage : class
    {
        private readonly ConcurrentDictionary<string, MemoryCacheItem<TImage>> entries = new ConcurrentDictionary<string, MemoryCacheItem<TImage>>();

        /// <summary>
        /// Returns null on a miss; nothing here checks IsValid, so expired items come back too.
        /// </summary>
        public MemoryCacheItem<TImage> Get(string key) => entries.TryGetValue(key, out var item) ? item : null;

        /// <summary>
        /// Replaces any item already stored under the key.
        /// </summary>
        public void Put(string key, MemoryCacheItem<TImage> item) => entries[key] = item;

        public void Remove(string key) => entries.TryRemove(key, out _);

        public void Clear() => entries.Clear();
    }
}
