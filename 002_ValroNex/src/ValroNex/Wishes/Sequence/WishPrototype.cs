/*
 * Level-bearing template that creates a ManagedWish with a fulfilment callback.
 */
using System;

namespace ValroNex.Wishes.Sequence
{
    public interface WishPrototype
    {
        int Level { get; }

        ManagedWish Create(Action onFulfilled);
    }
}
