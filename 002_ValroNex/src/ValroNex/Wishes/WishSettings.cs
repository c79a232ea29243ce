/*
 * Holds serialized per-animal wish settings, loaded as an injectable asset from a bundle, and
 * looks up the wish data for a given animal and resource.
 */
using System;
using System.Collections.Generic;
using ValroNex.Farm.Info;
using UnityEngine;


namespace ValroNex.Wishes
{
    /// <summary>
    /// Настройки запросов животного. Есть один инстанс данного класса
    /// </summary>

    #region Settings

    [CreateAssetMenu(fileName = "WishesSettings", menuName = "ValroNex/Wishes/Wishes Settings", order = 2), Discord.InjectableAsset("Wishes/WishesSettings", AssetBundle = "farm/base_db")]
    public class WishSettings : ScriptableObject
    {
        /// <summary>
        /// Serialized pairs; if an animal type appears more than once, only the first pair is ever
        /// used.
        /// </summary>
        [SerializeField]
        private List<Item> wishSettings;

        /// <summary>
        /// Takes the first entry whose animalType matches and returns null when none does;
        /// otherwise it returns whatever GetWishData gives for the resource.
        /// </summary>
        public AnimalWishSettings.WishData GetResourceWish(AnimalType type, Resource resource)
        {
            var item = wishSettings.Find(x => x.animalType == type);
            return item == null ? null : item.wishSettings.GetWishData(resource);
        }

        /// <summary>
        /// Pairs one AnimalType with its AnimalWishSettings for Unity serialization.
        /// </summary>
        [Serializable]
        private class Item
        {
            public AnimalType animalType;
            public AnimalWishSettings wishSettings;
        }
    }
    #endregion
}
