/*
 * Single-scope asset that maps an animal archetype and an accessory key to an icon sprite. The
 * search has two levels: first the archetype entry, then the first item with the same key.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityDI;
using Discord;

using ValroNex.Farm.Info;

namespace ValroNex.Settings
{
    [InjectableAsset(InjectableScope.Single, "Graphics/AccessoryIcons",
        AssetBundle = "farm/base_db")]
    [CreateAssetMenu(fileName = "AccessoryIcons", menuName = "ValroNex/Farm/AccessoryIcons", order = 12)]
    public class AccessoryIcons : ScriptableObject
    {
        [Serializable]
        public class AnimalItem
        {
            public AnimalArcheType type;
            [OneLineProperty(DrawTitle = false)]
            public List<AccessoryItem> items;
        }

        [Serializable]
        public class AccessoryItem
        {
            public string key;
            public Sprite icon;
        }

        [SerializeField]
        private List<AnimalItem> animals;

        public Sprite GetAccessorySprite(AnimalArcheType archeType, string accessoryKey)
        {
            // Duplicates are not rejected; the first match in list order wins.
            AnimalItem item = animals.Find(x => x.type == archeType);

            if (item == null)
            {
                return null;
            }

            // string Equals is an ordinal, case-sensitive match; a missing archetype or key
            // returns null.
            AccessoryItem accessoryItem = item.items.Find(x => x.key.Equals(accessoryKey));
            return accessoryItem == null ? null : accessoryItem.icon;
        }
    }
}
