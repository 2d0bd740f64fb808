using System.Collections.Generic;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// Least recently used images go first once the images held pass MaxBytes.
    /// </summary>
    internal class MemoryCache<TImage> where TImage : class
    {
        const int MaxBytes = 32 * 1024 * 1024;

        private readonly ImageLoader<TImage> loader;
        private readonly LinkedList<(string key, MemoryCacheItem<TImage> item, int bytes)> order = new LinkedList<(string, MemoryCacheItem<TImage>, int)>();
        private readonly Dictionary<string, LinkedListNode<(string key, MemoryCacheItem<TImage> item, int bytes)>> entries = new Dictionary<string, LinkedListNode<(string, MemoryCacheItem<TImage>, int)>>();
        private int size;

        public MemoryCache(ImageLoader<TImage> loader)
        {
            this.loader = loader;
        }

        public MemoryCacheItem<TImage> Get(string key)
        {
            lock (entries)
            {
                if (!entries.TryGetValue(key, out var node))
                    return null;
                order.Remove(node);
                order.AddFirst(node);
                return node.Value.item;
            }
        }

        public void Put(string key, MemoryCacheItem<TImage> item)
        {
            lock (entries)
            {
                Remove(key);
                var bytes = loader.GetByteSize(item.Image);
                entries[key] = order.AddFirst((key, item, bytes));
                size += bytes;
                while (size > MaxBytes && order.Count > 1)
                    Remove(order.Last.Value.key);
            }
        }

        public void Remove(string key)
        {
            lock (entries)
            {
                if (entries.Remove(key, out var node))
                {
                    order.Remove(node);
                    size -= node.Value.bytes;
                }
            }
        }

        public void Clear()
        {
            lock (entries)
            {
                entries.Clear();
                order.Clear();
                size = 0;
            }
        }
    }
}
