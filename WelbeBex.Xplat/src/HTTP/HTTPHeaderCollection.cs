/*
 * Wraps a case-insensitive dictionary as a header map. It has two access surfaces. The public
 * members (indexer, Put, Remove, Contains, Names) return null for a missing name and reject null
 * values. The explicit IDictionary members pass straight to the inner dictionary and keep its
 * stricter semantics.
 */
namespace WelbeBex.Xplat.HTTP
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class HTTPHeaderCollection : IDictionary<string, string> {
        /// <summary>
        /// With OrdinalIgnoreCase, "Content-Type" and "content-type" name one entry, and a later
        /// write replaces the earlier value.
        /// </summary>
        Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public int Count { get { return map.Count; } }
        public ICollection<string> Names { get { return map.Keys; } }
        public ICollection<string> Values { get { return map.Values; } }
        public bool IsEmpty { get { return map.Count == 0; } }
        public string this[string name] { 
            get
            {
                // TryGetValue leaves value null on a miss, so reading an absent header yields null
                // instead of throwing.
                string value = null;
                map.TryGetValue(name, out value);
                return value;
            } 
            set {
                // Rejecting null keeps every stored header value non-null through this path;
                // setting an existing name overwrites it.
                if (value == null) throw new ArgumentNullException("value");
                map[name] = value;
            } 
        }

        public void Put(string name, string value)
        {
            this[name] = value;
        }

        public void Remove(string name)
        {
            map.Remove(name);
        }

        public void Clear()
        {
            map.Clear();
        }

        public bool Contains(string name)
        {
            return map.ContainsKey(name);
        }

        // IDictionary 
        ICollection<string> IDictionary<string, string>.Keys { get { return map.Keys; } }
        /// <summary>
        /// Unlike the public indexer, this one throws KeyNotFoundException on a missing key and
        /// stores null values.
        /// </summary>
        string IDictionary<string, string>.this[string key] { get { return map[key]; } set { map[key] = value; } }
        int ICollection<KeyValuePair<string, string>>.Count { get { return map.Count; } }
        bool ICollection<KeyValuePair<string, string>>.IsReadOnly { get { return false; } }
        bool IDictionary<string, string>.ContainsKey(string key) { return map.ContainsKey(key); }
        /// <summary>
        /// Both Add overloads throw ArgumentException if the name already exists in any letter
        /// case; Put overwrites instead.
        /// </summary>
        void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item) { map.Add(item.Key, item.Value); }
        void IDictionary<string, string>.Add(string key, string value) { map.Add(key, value); }
        void ICollection<KeyValuePair<string, string>>.Clear() { map.Clear(); }
        bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item) { return map.Contains(item); }
        void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex) { ((ICollection<KeyValuePair<string, string>>)map).CopyTo(array, arrayIndex); }
        IEnumerator IEnumerable.GetEnumerator() { return map.GetEnumerator(); }
        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() { return map.GetEnumerator(); }
        bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item) { return map.Remove(item.Key); }
        bool IDictionary<string, string>.Remove(string key) { return map.Remove(key); }
        bool IDictionary<string, string>.TryGetValue(string key, out string value) { return map.TryGetValue(key, out value); }
    }
}
