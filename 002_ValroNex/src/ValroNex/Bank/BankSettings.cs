/*
 * Holds the bank's purchasable lots as a design asset: diamond lots and max-life lots, each tied
 * to a BankKey. Lookups scan the serialized lists and return the first entry whose key equals the
 * one asked for, or null when none does. The category checks go by the text of the key's name, not
 * by which list holds the key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Discord;

namespace ValroNex.Bank
{
    [InjectableAsset(InjectableScope.Bundle, "GameDesign/BankSettings", AssetBundle = "farm/base_db")]
    [CreateAssetMenu(fileName = "BankSettings", menuName="ValroNex/Bank settings", order = 1)]
    public class BankSettings : ScriptableObject
    {
        [SerializeField]
        private string defaultCurrencyName;
        [SerializeField]
        private List<Item> diamonds = new List<Item>();
        [SerializeField]
        private List<LifeMaxItem> maxLifesSlots = new List<LifeMaxItem>();

        public string DefaultCurrencyName
        {
            get { return defaultCurrencyName; }
        }

        public enum ItemCategory
        {
            DiamondLot,
            LifeLot,
        }
        //-----------------------------------------------------------
        [Serializable]
        public class Item
        {
            public BankKey key;
            public int defaultDiamondsNumber;
            public int realDiamondsNumber;
            public string defaultPrice;
        }

        /// <summary>
        /// Returns null when no lot has this key, so callers must check before reading fields.
        /// </summary>
        public Item GetDiamondLot(BankKey key)
        {
            return diamonds.Find(x => x.key.Equals(key));
        }

        //-----------------------------------------------------------
        [Serializable]
        public class LifeMaxItem
        {
            public BankKey key;
            public int lifeAdded;
            public int realLifeAdded;
            public string defaultPrice;
        }

        public LifeMaxItem GetLifeLot(BankKey key)
        {
            return maxLifesSlots.Find(x => x.key.Equals(key));
        } 

        public bool IsDiamondCategory(BankKey key)
        {
            // Case-sensitive substring test on the key's name, so any key whose name contains
            // "Diamond" counts, whether or not it appears in the diamonds list.
            if (key.ToString().Contains("Diamond"))
            {
                return true;
            }
            return false;
        }

        public bool IsMaxLifeCategory(BankKey key)
        {
            if (key.ToString().Contains("LifeMax"))
            {
                return true;
            }
            return false;
        }

        public List<Item> GetRightLotsByPrice(int price)
        {
            // Keeps lots whose defaultDiamondsNumber is at least price, in list order; e.g. with
            // lots of 10, 50 and 100 and price 50 it returns the 50 and 100 lots, and an empty
            // list when none qualify.
            return diamonds.FindAll(x => x.defaultDiamondsNumber >= price);
        }
    }
}
