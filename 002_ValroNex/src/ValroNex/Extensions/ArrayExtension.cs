/*
 * ForEach for arrays in element order, with a variant that passes the zero-based index before the
 * element.
 */
using System;

namespace ValroNex.Extensions
{
    public static class ArrayExtension
    {
        public static void ForEach<T> (this T[] array, Action<T> action)
        {
            foreach (T element in array)
            {
                action(element);
            }
        }

        public static void ForEach<T> (this T[] array, Action<int,T> action)
        {
            for (int i = 0; i < array.Length; i++)
            {
                action(i, array[i]);
            }
        }
    }
}
