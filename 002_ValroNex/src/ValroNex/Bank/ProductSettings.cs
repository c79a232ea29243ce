/*
 * Maps BankKeys to store product identifiers for consumable and non-consumable products, kept as
 * two serialized lists. A lazily built combined list serves key lookups in both directions and the
 * full ID list, while the two per-kind methods read their own list. Every lookup and every list
 * reads the android_productId field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Discord;

namespace ValroNex.Bank
{
    [InjectableAsset(InjectableScope.Bundle
        , "ProductSettings"
        , typeof(ProductInformation)
		, null)]
    [CreateAssetMenu(fileName = "ProductSettings",  menuName="ValroNex/Product Settings", order = 1)]
    public class ProductSettings : ScriptableObject, ProductInformation
    {
        /// <summary>
        /// Built on first access to ProductList and never rebuilt, so edits to the two lists after
        /// that are not seen by combined lookups; NonSerialized keeps it out of the asset, so it
        /// starts null after each load.
        /// </summary>
        [NonSerialized]
		List<ProductItem> allProducts;

        [SerializeField]
        List<ProductItem> consumable = new List<ProductItem>();
        [SerializeField]
        List<ProductItem> nonconsumable = new List<ProductItem>();

        private List<ProductItem> ProductList
        {
            get 
            {
				if(allProducts == null)
				{
					// Consumables come first, so when both lists hold the same key the consumable
					// entry wins the Find.
					allProducts = new List<ProductItem>(consumable);
					allProducts.AddRange(nonconsumable);
				}
                return allProducts;
            }
        }

        [Serializable]
        public class ProductItem
        {
            public BankKey key;
            public string ios_productId;
            public string android_productId;
			public string pc_productId;
        }       

        public string GetProductIdByBankKey(BankKey bankKey)
        {
            var val = ProductList.Find(x => x.key.Equals(bankKey));
            string id = string.Empty;
            if (val != null)
            {
                id = val.android_productId;
            }
            else
            {
                // A missing entry is logged and an empty string returned instead of null.
                Log.Error("Add product information in Resources/ProductSettings for key " + bankKey);
            }

            return id;
        }

        public BankKey? GetBankKeyByProductId(string productId)
        {
            ProductItem result = null;
            // Exact, case-sensitive match on the android ID; returns null rather than a default
            // key when nothing matches.
            result = ProductList.Find(x => x.android_productId.Equals(productId));

            if (result != null)
            {
                return result.key;
            }
            return null;
        }

        public List<string> GetProductIdList()
        {
            return GetSKUList(ProductList);
        }

        List<string> GetSKUList(IEnumerable<ProductItem> list)
        {
            // Returns a new list with one ID per item in input order, duplicates kept.
            var IdList = new List<string>();
            foreach (var item in list)
            {
                IdList.Add(item.android_productId);
            }
            return IdList;
        }

        public List<string> GetConsumable()
        {
            return GetSKUList(consumable);
        }

        public List<string> GetNonConsumable()
        {
            return GetSKUList(nonconsumable);
        }
    }

}
