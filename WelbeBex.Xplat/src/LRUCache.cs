using System.Collections.Generic;

namespace WelbeBex.Xplat
{
    /// <summary>
    /// A store bounded by the total SizeOf its entries: putting past MaxSize evicts the least
    /// recently used entries first. Safe to use from several threads.
    /// </summary>
    public class LRUCache<TKey, TValue>
    {
        readonly LinkedList<(TKey key, TValue value, int size)> order = new LinkedList<(TKey, TValue, int)>();
        readonly Dictionary<TKey, LinkedListNode<(TKey key, TValue value, int size)>> entries = new Dictionary<TKey, LinkedListNode<(TKey, TValue, int)>>();

        public LRUCache(int maxSize)
        {
            MaxSize = maxSize;
        }

        public int MaxSize { get; }

        public int Size { get; private set; }

        /// <summary>
        /// The cost of one entry, in the unit of MaxSize; 1 unless overridden, so MaxSize is then
        /// a count of entries.
        /// </summary>
        protected virtual int SizeOf(TKey key, TValue value) => 1;

        public TValue Get(TKey key)
        {
            lock (entries)
            {
                if (!entries.TryGetValue(key, out var node))
                    return default;
                order.Remove(node);
                order.AddFirst(node);
                return node.Value.value;
            }
        }

        public void Put(TKey key, TValue value)
        {
            lock (entries)
            {
                Remove(key);
                var size = SizeOf(key, value);
                entries[key] = order.AddFirst((key, value, size));
                Size += size;
                while (Size > MaxSize && order.Count > 0)
                    Remove(order.Last.Value.key);
            }
        }

        public void Remove(TKey key)
        {
            lock (entries)
            {
                if (entries.Remove(key, out var node))
                {
                    order.Remove(node);
                    Size -= node.Value.size;
                }
            }
        }

        public void EvictAll()
        {
            lock (entries)
            {
                entries.Clear();
                order.Clear();
                Size = 0;
            }
        }
    }
}
