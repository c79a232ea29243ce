/*
 * Wish prototype that also names an animal type.
 */
using ValroNex.Farm.Info;

namespace ValroNex.Wishes.Sequence
{
    public interface AnimalWishPrototype : WishPrototype
    {
        AnimalType Animal { get; }
    }
}
