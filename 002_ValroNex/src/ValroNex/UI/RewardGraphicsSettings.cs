using System;
using System.Linq;
using Discord;
using ValroNex.Farm.DailyBonus;
using UnityEngine;

namespace ValroNex.UI
{
    [InjectableAsset(InjectableScope.Global, "UI/RewardGraphicsSettings")]
    public class RewardGraphicsSettings : ScriptableObject
    {
        [Serializable]
        public class Item
        {
            public RewardType type;
            public Sprite icon;
        }

        [SerializeField] private Item[] items = new Item[0];

        public Sprite GetRewardIcon(RewardType type)
        {
            var item = items.FirstOrDefault(x => x.type == type);
            return item != null ? item.icon : null;
        }
    }
}
