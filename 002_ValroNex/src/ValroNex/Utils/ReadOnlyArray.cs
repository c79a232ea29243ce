using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ValroNex.Utils
{
    public class ReadOnlyArray<T> : ReadOnlyArrayBase<T>, IEnumerable<T>
    {
        private readonly T[] items;

        private ReadOnlyArray(T[] items)
        {
            this.items = items;
        }

        public static ReadOnlyArray<T> Create(IEnumerable<T> source)
        {
            return new ReadOnlyArray<T>(source == null ? new T[0] : source.ToArray());
        }

        public int Length
        {
            get { return items.Length; }
        }

        public T this[int i]
        {
            get { return items[i]; }
        }

        public T[] ToArray()
        {
            return (T[])items.Clone();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
