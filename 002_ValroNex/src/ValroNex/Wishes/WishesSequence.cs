using System.Collections.Generic;
using System.Linq;
using ValroNex.Farm.Info;
using ValroNex.Wishes.Implementations;
using UnityEngine;

namespace ValroNex.Wishes
{
    /// <summary>The resource wishes of every animal, in the order the animals ask for them.</summary>
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Wishes/WishesSequence", AssetBundle = "farm/base_db")]
    public class WishesSequence : ScriptableObject
    {
        public List<ResourceWishPrototype> resourceWishes = new List<ResourceWishPrototype>();

        /// <summary>The animal's wishes by level (a new list).</summary>
        public List<ResourceWishPrototype> GetAnimalWishes(AnimalType animal)
        {
            return resourceWishes.Where(x => x.animal == animal).OrderBy(x => x.level).ToList();
        }
    }
}
