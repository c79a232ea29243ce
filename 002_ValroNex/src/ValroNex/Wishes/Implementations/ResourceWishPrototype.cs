using System;
using ValroNex.Farm.Info;
using ValroNex.Wishes.Sequence;

namespace ValroNex.Wishes.Implementations
{
    /// <summary>A wish for a number of one resource from the barn.</summary>
    [Serializable]
    public class ResourceWishPrototype : AnimalWishPrototype
    {
        public AnimalType animal;
        public Resource resource;
        public int count;
        public int level;

        public AnimalType Animal { get { return animal; } }
        public int Level { get { return level; } }

        public ManagedWish Create(Action onFulfilled)
        {
            return new ResourcesWish(this, onFulfilled);
        }
    }
}
