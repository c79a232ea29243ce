/*
 * List helpers: a copy built from ICloneable elements, and index checks that return default(T)
 * instead of throwing when the index is out of range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Extensions
{
    public static class ListExtension
    {
        /// <summary>
        /// The list is new and holds the Clone result of each element, in the same order.
        /// </summary>
        public static List<T> Clone<T>(this List<T> list) where T : ICloneable
        {
            var newList = new List<T>();
            foreach (T element in list)
            {
                ICloneable cloneable = element;
                newList.Add((T)cloneable.Clone());
            }
            return newList;
        }

        public static bool IsEmpty<T>(this List<T> list)
        {
            return list.Count == 0;
        }

        public static T ElementAt<T>(this List<T> list, int index)
        {
            var element = GetElement(list, index);
            // For a two-element list and index 5, this logs "5 element is null" and returns
            // default(T).
            if(element == null) Debug.LogFormat("{0} element is null", index);
            return element;
        }

        private static T GetElement<T>(List<T> list, int index)
        {
            return index >= 0 && index < list.Count ? list[index] : default(T);
        }

        /// <summary>
        /// True both for an out-of-range index and for a stored null.
        /// </summary>
        public static bool ElementIsInvalid<T>(this List<T> list, int index)
        {
            var element = GetElement(list, index);
            return element == null;
        }

        public static bool IndexIsLast<T>(this List<T> list, int index)
        {
            return index == list.Count - 1;
        }
    }
}
