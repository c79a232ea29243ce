/*
 * Shop entries for animals, by type: shop name, unlock level, price and accessory cost.
 */
using System;
using ValroNex.Farm.Info;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/FarmShopSettings", AssetBundle = "farm/base_db", Name = "FarmShop")]
    public class FarmShopSettings : ScriptableObject
    {
        [Serializable]
        public class AnimalShopData
        {
            public AnimalType Type;
            public string ShopName;
            public int UnlockLevel;
            public int Price;
            public int AccessoryCost;
        }

        public AnimalShopData[] Animals = new AnimalShopData[0];

        public AnimalShopData GetAnimalShopData(AnimalType type)
        {
            // Returns null when no entry has the type; if a type is listed twice, the first match
            // wins.
            return Array.Find(Animals, x => x.Type == type);
        }
    }
}
