/*
 * Keeps key-value pairs in insertion order on top of a KeyedCollection, which gives both lookup by
 * key and positional order. Every public member takes the same lock. A write that replaces a key
 * removes the old pair and appends the new one, so the updated key moves to the end. Enumeration,
 * Keys and Values all hand back copies taken under the lock, so callers may change the dictionary
 * while iterating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace WelbeBex.Xplat
{
	/// <summary>
	/// A dictionary implementation that preserves the insertion order of its items.
	/// </summary>
	public class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue> where TValue : class
	{
		private class BackingDictionary<TKey2, TValue2> : KeyedCollection<TKey2, KeyValuePair<TKey2, TValue2>> where TValue2 : class
		{
			protected override TKey2 GetKeyForItem(KeyValuePair<TKey2, TValue2> item)
			{
				return item.Key;
			}
		}

		public OrderedDictionary()
		{
		}

		public OrderedDictionary(IDictionary<TKey, TValue> dictionary)
		{
			foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
			{
				this[kvp.Key] = kvp.Value;
			}
		}

		private readonly BackingDictionary<TKey, TValue> dictionary = new BackingDictionary<TKey, TValue>();
		private readonly object locker = new object();

		public TValue this[TKey key]
		{
			get
			{
				lock (locker)
				{
					// A missing key throws KeyNotFoundException from the keyed collection; use
					// TryGetValue to probe without throwing.
					KeyValuePair<TKey, TValue> kvp = dictionary[key];
					return kvp.Value;
				}
			}
			set
			{
				lock (locker)
				{
					TValue currentValue;
					// TryGetValue takes the same lock again, which works because C# locks are
					// reentrant for the thread that already holds them.
					if (TryGetValue(key, out currentValue))
					{
						// TValue is a class, so this compares references. Assigning the same
						// instance does nothing and keeps the key in place. A different instance,
						// even an equal one, moves the key to the end: with keys A, B, C, setting
						// A to a new object gives B, C, A.
						if (value == currentValue)
							return;
						dictionary.Remove(key);
					}
					dictionary.Add(new KeyValuePair<TKey, TValue>(key, value));
				}
			}
		}

		public int Count
		{
			get
			{
				lock (locker)
				{
					return dictionary.Count;
				}
			}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public ICollection<TKey> Keys
		{
			get
			{
				lock (locker)
				{
					List<TKey> keys = new List<TKey>();
					foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
					{
						keys.Add(kvp.Key);
					}
					return keys;
				}
			}
		}

		public ICollection<TValue> Values
		{
			get
			{
				lock (locker)
				{
					List<TValue> values = new List<TValue>();
					foreach (KeyValuePair<TKey, TValue> kvp in dictionary)
					{
						values.Add(kvp.Value);
					}
					return values;
				}
			}
		}

		public void Add(TKey key, TValue value)
		{
			Add(new KeyValuePair<TKey, TValue>(key, value));
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			lock (locker)
			{
				// Removing first makes Add replace and append rather than throw on a duplicate
				// key.
				dictionary.Remove(item.Key);
				dictionary.Add(item);
			}
		}

		public bool Remove(TKey key)
		{
			lock (locker)
			{
				return dictionary.Remove(key);
			}
		}

		public void Clear()
		{
			lock (locker)
				dictionary.Clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			// Only the key is checked; the pair's value is ignored.
			return (ContainsKey(item.Key));
		}

		public bool ContainsKey(TKey key)
		{
			lock (locker)
			{
				return dictionary.Contains(key);
			}
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			lock (locker)
				dictionary.CopyTo(array, arrayIndex);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			lock (locker)
			{
				return (dictionary.ToList().GetEnumerator());
			}
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			return ((IDictionary<TKey, TValue>)this).Remove(item.Key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			lock (locker)
			{
				if (dictionary.Contains(key))
				{
					value = dictionary[key].Value;
					return (true);
				}
				value = default(TValue);
				return (false);
			}
		}

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return (GetEnumerator());
		}

		#endregion
	}
}
