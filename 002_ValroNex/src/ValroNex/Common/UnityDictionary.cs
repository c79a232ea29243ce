/*
 * Stores key/value pairs in a serializable list of entry objects and exposes that list as an
 * IDictionary, so the pairs can be kept in Unity's serialized data. Every lookup, insert and
 * removal scans the list linearly and compares keys with Equals. All reads and writes go through
 * the single public list field. TEntry needs a parameterless constructor so that inserts can
 * create new entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ValroNex.Common
{	
	/// <summary>
	/// One key/value pair; both fields are serialized, so each entry is kept with the list.
	/// </summary>
	[System.Serializable]
	public class UnityDictionaryEntry<TKey, TValue> 
	{ 
		[SerializeField]
		public TKey key;
		[SerializeField]
		public TValue value;
	}

	[System.Serializable]
	public class UnityDictionary<TKey, TValue, TEntry> : IDictionary<TKey, TValue>
		where TEntry : UnityDictionaryEntry<TKey, TValue>, new()
	{
		[SerializeField, OneLineProperty]
		public List<TEntry> list;

		public UnityDictionary ()
		{
			list = new List<TEntry> ();
		}

		public TValue this [TKey key]
		{
			get
			{
				if (ContainsKey (key)) 
				{
					// This scans the list a second time after ContainsKey has already found the
					// key, and the first matching entry wins.
					TEntry el = list.FirstOrDefault (x => x.key.Equals(key));
					return el.value;
				}
				else 
				{
					throw new KeyNotFoundException (string.Format ("Key {0} is not found", key));
				}
			}
			set
			{
				// Unlike Add, the setter never throws: it overwrites the first entry with an equal
				// key or appends a new one, so setting "a" twice leaves one entry.
				TEntry el = list.FirstOrDefault (x => x.key.Equals(key));

				if (el != null) 
				{
					el.value = value;
				}
				else 
				{
					list.Add (new TEntry() { key = key, value = value });
				}
			}
		}

		public TEntry this[int index]
		{
			// Gives positional access to the raw entries in list order; the list throws for an
			// index outside 0 to Count-1.
			get
			{
				return list[index];
			}
		}

		#region IDictionary implementation

		public int Count 
		{
			get 
			{
				return list.Count;
			}
		}

		public bool IsReadOnly 
		{
			get
			{										
				return false;
			}
		}

		public ICollection<TKey> Keys 
		{
			get 
			{
				// A fresh list is built on each call, so changes to it do not reach the
				// dictionary.
				List<TKey> result = new List<TKey> ();

				foreach (var el in list) 
				{					
					result.Add (el.key);					
				}														

				return result;
			}
		}

		public ICollection<TValue> Values 
		{
			get 
			{
				List<TValue> result = new List<TValue> ();

				foreach (var el in list) 
				{					
					result.Add (el.value);
				}					

				return result;
			}
		}

		public void Add (KeyValuePair<TKey, TValue> item)
		{
			Add (item.Key, item.Value);
		}

		public void Add (TKey key, TValue value)
		{
			// Keys stay unique only through this check and the setter, because the public list can
			// still be edited directly.
			if (ContainsKey (key)) 
			{
				throw new ArgumentException (string.Format ("Key {0} is already exists", key));
			}
			else
			{
				list.Add (new TEntry() { key = key, value = value });
			}
		}

		public void Clear ()
		{
			list.Clear ();
		}

		public bool Contains (KeyValuePair<TKey, TValue> item)
		{
			var result = list.FirstOrDefault (x => x.key.Equals(item.Key) && EqualityComparer<TValue>.Default.Equals(x.value, item.Value));
			return result != null;
		}

		public bool ContainsKey (TKey key)
		{
			var result = list.FirstOrDefault (x => x.key.Equals(key));
			return result != null;
		}

		public void CopyTo (KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{						
			foreach (var el in list)
			{
				array[arrayIndex++] = new KeyValuePair<TKey, TValue> (el.key, el.value);
			}
		}

		public bool Remove (KeyValuePair<TKey, TValue> item)
		{
			// Removes by key only when both the key and the value match, and values are compared
			// with the default comparer.
			return Contains (item) && Remove (item.Key);
		}

		public bool Remove (TKey key)
		{
			// Removes every entry with an equal key and returns true if at least one entry was
			// removed.
			return list.RemoveAll (entry => entry.key.Equals(key)) > 0;
		}

		public bool TryGetValue (TKey key, out TValue value)
		{
			var result = list.FirstOrDefault (x => x.key.Equals(key));
			if (result != null)
			{
				value = result.value;
				return true;
			}
			else 
			{
				value = default(TValue);
				return false;
			}
		}

		public System.Collections.Generic.IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator ()
		{
			foreach (var el in list)
			{
				// Yields a new pair for each entry in list order.
				yield return new KeyValuePair<TKey, TValue> (el.key, el.value);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator ();
		}

		#endregion
	}
}
