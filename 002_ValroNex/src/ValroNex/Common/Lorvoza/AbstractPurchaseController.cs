/*
 * Shared base for store purchase controllers. Load creates a persistent message-handler object,
 * copies the product id list, marks every non-consumable as unpurchased in purchaseStatus, and
 * hands off to the subclass's InitializePurchaseService. Load reads the injected
 * productsInformation and core, so it must run after injection. It also hooks core.onStop to the
 * virtual cleanup that subclasses extend. Buy maps an id to its long form before asking the
 * subclass whether and how to start a purchase.
 */
using Discord;
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using ValroNex.Bank;

namespace ValroNex.Common.Lorvoza {
    public abstract class AbstractPurchaseController : Purchase, PurchaseLoader, UnityDI.IDependent {
        public virtual event PurchaseCompleteDelegate onPurchaseComplete;
        public virtual event RestoreCompleteDelegate onRestoreComplete;
        public virtual event System.Action onProductInformationReady; 
        private GameObject go;

        public void Load () {
            if (isPlaying)
            {
                go = new GameObject();
                go.name = "UnityMessageHandler";
                go.AddComponent<UnityMessageHandler>();

                // The handler object survives scene loads and is destroyed only in
                // RemoveObserversFromNotificationCenter.
                UnityEngine.Object.DontDestroyOnLoad(go);
            }

            productIdList = productsInformation.GetProductIdList();
            // Keys are lowercased, so two ids that differ only in case make ToDictionary throw.
            purchaseStatus = productsInformation.GetNonConsumable().ToDictionary(s => s.ToLower(), s => false);
            InitializePurchaseService();
            core.onStop += RemoveObserversFromNotificationCenter;
        }

        protected virtual void RemoveObserversFromNotificationCenter()
        {
            UnityEngine.Object.Destroy(go);
        }

        protected virtual void PrintProductsInformationFromJson(string jsonDescription) {}

        protected void InvokePurchaseComplete(PurchaseInfo purchaseInfo) {
            if(onPurchaseComplete != null){
                onPurchaseComplete(purchaseInfo);
            }
        }

        private bool isPlaying = true;
        [UnityDI.Dependency]
        protected ProductInformation productsInformation;
        [UnityDI.Dependency]
        protected Core core;
        protected List<string> productIdList;
        protected Dictionary<string, bool> purchaseStatus;
        protected int restoreCount;
        protected bool restoreInProgress;
        protected abstract void InitializePurchaseService();
        protected abstract PurchaseInfo GetPurchaseInfoFromJson(string jsonDescription);
        protected abstract bool CanStartPurchase(string productId);
        protected abstract void StartPurchase(string productId);
        protected virtual string GetLongProductId(string productId)
        {
            return productId;
        }

        public virtual void Buy(string productId)
        {
            string lId = GetLongProductId(productId);
            if(CanStartPurchase(lId))
            {
                StartPurchase(lId);
            }
            else
            {
                // The failure report carries the short id the caller passed, not the long form.
                InvokePurchaseComplete(new FailedPurchaseInfo(productId));
            }
        }

        public virtual void Restore()
        {
            // Resets the shared restore counters; overrides such as the Android one call this
            // first.
            restoreCount = 0;
            restoreInProgress = true;
        }

        public abstract List<ProductInfo> GetProductsInfo();

        #region IDependent implementation

        public void OnInjected ()
        {
        }

        #endregion
    }
}
