/*
 * Read-only view of the active wish: animal, resource and number.
 */
using ValroNex.Farm.Info;

namespace ValroNex.Wishes
{
    public interface ActiveWishInfo
    {
        AnimalType AnimalType { get; }
        Resource ResourceType { get; }
        int Number { get; }
    }
}
