/*
 * Dictionary helpers for lookups with a fallback, insert-or-overwrite, and merging another
 * dictionary.
 */
using System.Collections.Generic;

namespace ValroNex.Extensions
{
    public static class DictionaryExtension
    {
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key,
            TValue defaultValue = default(TValue))
        {
            // Does two lookups, ContainsKey and then the indexer. A missing key returns
            // defaultValue, which is default(TValue) unless a value is given.
            return dict.ContainsKey(key) ? dict[key] : defaultValue;
        }

        // For a Dictionary this overload is picked over .NET's own GetValueOrDefault, which is ambiguous with the one above.
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key,
            TValue defaultValue = default(TValue))
        {
            return GetValueOrDefault((IDictionary<TKey, TValue>)dict, key, defaultValue);
        }

        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            if (!dict.ContainsKey(key)) dict.Add(key, value);
            else dict[key] = value;
        } 

        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dict, KeyValuePair<TKey, TValue> pair)
        {
            AddOrSet(dict, pair.Key, pair.Value);
        } 

        /// <summary>
        /// With force false, each pair goes through the collection Add, which throws on a key
        /// already present and leaves the pairs added before it in place. With force true, values
        /// from otherDict overwrite existing ones.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dict, IDictionary<TKey, TValue> otherDict, bool force = false)
        {
            foreach (var pair in otherDict)
            {
                if (force)
                {
                    dict.AddOrSet(pair);
                }
                else
                {
                    dict.Add(pair);
                }
            }
        }
    }
}
