/*
 * Internal read-only array contract: length, int indexer, and a generic enumerator.
 */
using System.Collections;
using System.Collections.Generic;

namespace ValroNex.Utils
{
    internal interface ReadOnlyArrayBase<Class>
    {
        int Length { get; }
        Class this[int i] { get; }
        IEnumerator<Class> GetEnumerator();
    }
}
