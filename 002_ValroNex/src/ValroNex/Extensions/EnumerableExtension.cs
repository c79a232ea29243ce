/*
 * Random selection helpers built on UnityEngine.Random, plus ForEach for any sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ValroNex.Extensions
{
    public static class EnumerableExtension
    {
        private static System.Random random = new System.Random(DateTime.Now.Millisecond);

        public static T Random<T>(this IEnumerable<T> enumerable)
        {
            if(enumerable == null) throw new ArgumentNullException("Can't get random element: enumerable is null!");
            if(!enumerable.Any()) throw new InvalidOperationException("Can't get random element: enumerable is empty");
            // A source that is not a list is enumerated twice, once by Any and once by ToList.
            // Range with int arguments excludes the upper bound, so the index runs from 0 to Count
            // - 1.
            var list = enumerable as IList<T> ?? enumerable.ToList();
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        public static T RandomOrDefault<T> (this IEnumerable<T> enumerable)
        {
            // Returns default(T) for an empty sequence instead of throwing.
            return enumerable.Count() == 0 ? default(T) : enumerable.Random();
        }

        public static IEnumerable<T> OrderByRandom<T>(this IEnumerable<T> enumerable)
        {
            // Each element gets a fresh random sort key. Because the query is deferred, every
            // enumeration yields a new order.
            return from element in enumerable orderby UnityEngine.Random.value select element;
        }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var element in enumerable)
            {
                action(element);
            }
        }
    }
}
