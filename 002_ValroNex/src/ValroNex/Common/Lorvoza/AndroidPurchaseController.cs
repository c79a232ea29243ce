/*
 * Android store controller that drives purchases through lorvozaPurchaseAndroid and turns the
 * service's string notifications into PurchaseInfo and RestoreInfo events.
 * InitializePurchaseService marks billing unavailable, registers eleven observers with
 * NotificationCenter and starts the service. The billing-initialized notification enables billing,
 * prefixes every product id with the application identifier and requests product information. When
 * that information arrives, the controller requests a restore and raises
 * onProductInformationReady. Each restored product is then marked in purchaseStatus and reported
 * like a completed purchase.
 */
using ValroNex.Common.Lorvoza;
using Discord;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;
using System.Linq;

namespace ValroNex.Common.Lorvoza {
    /// <summary>
    /// The attribute lists Purchase and PurchaseLoader as the types this class is provided for.
    /// </summary>
    [InjectableObject(default(InjectableScope), new Type[] { typeof(Purchase), typeof(PurchaseLoader) }, null)]
    internal class AndroidPurchaseController : AbstractPurchaseController {
        // Keys read from the JSON payloads of product-information and purchase notifications.
        const string LorvozaPurchaseUserInfoKey                 = "LORVOZA_PURCHASE_OBJECT_USER_INFO_KEY";
        const string LorvozaAcquireProductInfoSuccessesKey      = "LORVOZA_ACQUIRE_PRODUCT_INFO_SUCCESSES_KEY";
        const string LorvozaAcquireProductInfoFailuresKey       = "LORVOZA_ACQUIRE_PRODUCT_INFO_FAILURES_KEY";

        const string ProductInfoPriceKey                    = "price";
        const string ProductInfoCurrencyKey                 = "currency";
        const string ProductInfoKey                         = "productInfo";
        const string ProductInfoProductIdKey                = "productID";
        const string ProductInfoPriceAsStringKey            = "priceString";
        const string TransactionIdKey                       = "transactionId";

	    // Delegates are kept in fields so the same instances can later be passed to
	    // RemoveObserver.
	    private NotificationHandler billingInitSucceedHandler;
        private NotificationHandler billingFailedHandler;
        private NotificationHandler consumeSucceedHandler;
        private NotificationHandler consumeFailedHandler;
        private NotificationHandler askUserHandler;
        private NotificationHandler purchaseProductInformationHandler;
        private NotificationHandler purchaseSucceedHandler;
        private NotificationHandler purchaseFailedHandler;
        
        private NotificationHandler purchaseRestoreCompHandler;
        private NotificationHandler purchaseRestoreSucceedHandler;
        private NotificationHandler purchaseRestoreFailedHandler;

	    public AndroidPurchaseController() {}
        // These override the base events, so subscriptions, even through the base type, land in
        // this class's own backing fields. Restore and notification_purchase_productinformation
        // raise these fields.
        public override event RestoreCompleteDelegate onRestoreComplete; 
        public override event System.Action onProductInformationReady;

		// Runs after billing initialization. It rewrites productIdList in place to long ids, so
		// later lookups and restore requests use the prefixed form.
		private void AfterServiceInitialized()
        {
            for(int i = 0 ; i < productIdList.Count; i++)
            {
                productIdList[i] = Application.identifier+ "." + productIdList[i];
            }
            
            // The copy without its last two entries goes to defineConsumableSKUs. With ids a, b,
            // c, d, the consumable list is the long forms of a and b. Fewer than two ids makes
            // RemoveAt throw ArgumentOutOfRangeException.
            List<string> nonConsumable = new List<string>(productIdList);
            nonConsumable.RemoveAt(nonConsumable.Count - 1);
            nonConsumable.RemoveAt(nonConsumable.Count - 1);
            lorvozaPurchaseAndroid.defineConsumableSKUs(nonConsumable);
            
            // Product information comes back through the NOTIFICATION_PURCHASE_PRODUCTINFORMATION
            // observer.
            lorvozaPurchase.acquireProductInformationForProducts(productIdList);
        }

		protected override void InitializePurchaseService(){
			// Billing stays off until the init-succeeded notification arrives, so GetProductsInfo
			// returns an empty list before then.
			IsBillingAvailable = false;

			// Observers are registered before setupService and startUsingService, so notifications
			// raised while the service starts already have a handler.
			AddObserversToNotificationCenter();
			lorvozaPurchaseAndroid.setupService();
			lorvozaPurchaseAndroid.startUsingService();
		}

		protected override void StartPurchase(string productId)
        {
        	lorvozaPurchaseAndroid.beginPurchase(productId);
        }

		// Receives the long id, because Buy converts the id before calling this.
		protected override bool CanStartPurchase(string productId)
		{
			return lorvozaPurchase.canStartPurchase(productId);
		}

        private ProductInfo GetProductInfo(string product)
        {
            return ConvertDictionaryToProductInfo(lorvozaPurchaseAndroid.productInformation(product));
        }
        
        public override List<ProductInfo> GetProductsInfo()
        {
            List<ProductInfo> listOfProducts = new List<ProductInfo>();
            if(IsBillingAvailable==false) return listOfProducts;
            
            foreach (string productId in productIdList)
            {
            	// ConvertDictionaryToProductInfo indexes the returned dictionary directly, so a
            	// missing key throws KeyNotFoundException.
            	listOfProducts.Add(GetProductInfo(productId));
            }
            return listOfProducts;
        }

	    #region NotificationHandle

        private bool IsBillingAvailable { get; set; }

        void AddObserversToNotificationCenter()
        {
            billingInitSucceedHandler =     new NotificationHandler(notification_billing_init_succeeded);
            billingFailedHandler =          new NotificationHandler(notification_billing_init_failed);
            consumeSucceedHandler =         new NotificationHandler(notification_consume_succeeded);
            consumeFailedHandler =          new NotificationHandler(notification_consume_failed);
            askUserHandler =                new NotificationHandler(notification_askuser);
            purchaseProductInformationHandler = new NotificationHandler(notification_purchase_productinformation);
            purchaseSucceedHandler =        new NotificationHandler(notification_purchase_succeeded);
            purchaseFailedHandler =         new NotificationHandler(notification_purchase_failed);
            purchaseRestoreCompHandler =    new NotificationHandler(notification_purchase_restored_complete);
            purchaseRestoreFailedHandler =  new NotificationHandler(notification_purchase_restored_failed);
            purchaseRestoreSucceedHandler = new NotificationHandler(notification_purchase_restored_succeed);

            NotificationCenter.Instance.AddObserver(billingInitSucceedHandler, "NOTIFICATION_BILLING_INITIALIZE_SUCCEEDED");
            NotificationCenter.Instance.AddObserver(billingFailedHandler, "NOTIFICATION_BILLING_INITIALIZE_FAILED");
            NotificationCenter.Instance.AddObserver(consumeSucceedHandler, "NOTIFICATION_PURCHASE_CONSUMPTION_SUCCEEDED");
            NotificationCenter.Instance.AddObserver(consumeFailedHandler, "NOTIFICATION_PURCHASE_CONSUMPTION_FAILED");
            NotificationCenter.Instance.AddObserver(askUserHandler, "NOTIFICATION_PURCHASE_ASKUSER");
            NotificationCenter.Instance.AddObserver(purchaseProductInformationHandler, "NOTIFICATION_PURCHASE_PRODUCTINFORMATION");
            NotificationCenter.Instance.AddObserver(purchaseSucceedHandler, "NOTIFICATION_PURCHASE_SUCCEEDED");
            NotificationCenter.Instance.AddObserver(purchaseFailedHandler, "NOTIFICATION_PURCHASE_FAILED");
            NotificationCenter.Instance.AddObserver(purchaseRestoreCompHandler, "NOTIFICATION_RESTORE_COMPLETED");
            NotificationCenter.Instance.AddObserver(purchaseRestoreFailedHandler, "NOTIFICATION_RESTORE_FAILED");
            NotificationCenter.Instance.AddObserver(purchaseRestoreSucceedHandler, "NOTIFICATION_RESTORE_SUCCEEDED");
        }

        // Reached through core.onStop, which Load subscribes. It unregisters all eleven handlers,
        // then the base destroys the message-handler object.
        protected override void RemoveObserversFromNotificationCenter()
        {
            NotificationCenter.Instance.RemoveObserver(billingInitSucceedHandler, "NOTIFICATION_BILLING_INITIALIZE_SUCCEEDED");
            NotificationCenter.Instance.RemoveObserver(billingFailedHandler, "NOTIFICATION_BILLING_INITIALIZE_FAILED");
            NotificationCenter.Instance.RemoveObserver(consumeSucceedHandler, "NOTIFICATION_PURCHASE_CONSUMPTION_SUCCEEDED");
            NotificationCenter.Instance.RemoveObserver(consumeFailedHandler, "NOTIFICATION_PURCHASE_CONSUMPTION_FAILED");
            NotificationCenter.Instance.RemoveObserver(askUserHandler, "NOTIFICATION_PURCHASE_ASKUSER");
            NotificationCenter.Instance.RemoveObserver(purchaseProductInformationHandler, "NOTIFICATION_PURCHASE_PRODUCTINFORMATION");
            NotificationCenter.Instance.RemoveObserver(purchaseSucceedHandler, "NOTIFICATION_PURCHASE_SUCCEEDED");
            NotificationCenter.Instance.RemoveObserver(purchaseFailedHandler, "NOTIFICATION_PURCHASE_FAILED");
            NotificationCenter.Instance.RemoveObserver(purchaseRestoreCompHandler, "NOTIFICATION_RESTORE_COMPLETED");
            NotificationCenter.Instance.RemoveObserver(purchaseRestoreFailedHandler, "NOTIFICATION_RESTORE_FAILED");
            NotificationCenter.Instance.RemoveObserver(purchaseRestoreSucceedHandler, "NOTIFICATION_RESTORE_SUCCEEDED");
            base.RemoveObserversFromNotificationCenter();
        }

        // Called with the long id. Listeners hear of the purchase before finishPurchase is sent.
        // Afterwards a revenue event is logged with the product's price string when information
        // for the product is available. TransactionId stays empty on this path.
        public void notification_purchase_succeeded(string productId)
        {
            Log.Info("notification_purchase_succeeded" + productId);
            PurchaseInfo purchaseInfo;
            
            purchaseInfo = new PurchaseInfo()
            {
                ProductId = GetShortProductId(productId),
                LongProductId = productId,
                Succeed = true,
                Canceled = false,
                TransactionId = string.Empty,
            };
            
            InvokePurchaseComplete(purchaseInfo);
            lorvozaPurchaseAndroid.finishPurchase(purchaseInfo.LongProductId);

            ProductInfo info = this.GetProductInfo(purchaseInfo.LongProductId);

            if (info != null)
            {
                lorvozaGameReporting.logKochavaCustomEvent("revenue", info.PriceString);
            }
        }

        public void notification_purchase_restored_complete(string productId)
        {
        }
        
        // Reports success immediately, with ProductsCount equal to the number of non-consumable
        // ids in purchaseStatus, whether or not each is marked true. Individual restored products
        // arrive through notification_purchase_restored_succeed.
        public override void Restore()
        {
            base.Restore();
            int restoredCount = purchaseStatus.Values.Count();
            RestoreInfo info = new RestoreInfo(){
                Succeed = true,
                ProductsCount = restoredCount,
            };
            onRestoreComplete(info);
        }

        public void notification_purchase_restored_failed(string productId)
        {
            Log.Info("notification_purchase_restored_failed" + productId);
        }

        public void notification_purchase_restored_succeed(string productId)
        {
            Log.Info("notification_purchase_restored_succeed" + productId);
            if(productId != null)
            {
                PurchaseInfo purchaseInfo= new PurchaseInfo()
                {
                    ProductId = GetShortProductId(productId),
                    LongProductId = productId,
                    Succeed = true,
                    Canceled = false,
                    TransactionId = string.Empty,
                };

                // purchaseStatus keys are lowercase, so the short id is lowered before the lookup.
                // Ids not listed as non-consumable are not added, but they are still reported to
                // listeners.
                string id = purchaseInfo.ProductId.ToLower();
                if(purchaseStatus.ContainsKey(id))
                {
                    purchaseStatus[id] = true;
                }

                InvokePurchaseComplete(purchaseInfo);
            }
        }

        public void notification_purchase_failed(string productId)
        {
            Log.Info("notification_purchase_failed" + productId);
            
            // Failures carry Succeed false and Canceled false, so this path does not tell a
            // failure apart from a cancel.
            PurchaseInfo purchaseInfo = new PurchaseInfo(){
                ProductId = GetShortProductId(productId),
                LongProductId = productId,
                Succeed = false,
                Canceled = false,
                TransactionId = string.Empty,
            };
            if(purchaseInfo != null)
            {
                InvokePurchaseComplete(purchaseInfo);
            }
        }

        public void notification_purchase_productinformation(string notification)
        {
            //request to restore purchases
            lorvozaPurchaseAndroid.restorePurchase(productIdList);
            
            // The restore is requested with the long ids each time product information arrives,
            // before listeners are told the information is ready.
            PrintProductsInformationFromJson(notification);
            if(onProductInformationReady != null)
            {
                onProductInformationReady();
            }
        }

        private void notification_askuser(string notification)
        {
            // Passes the notification payload straight back to completePurchase.
            lorvozaPurchaseAndroid.completePurchase(notification);
        }

        private void notification_consume_failed(string productId)
        {
        }

        private void notification_consume_succeeded(string productId)
        {
        }

        private void notification_billing_init_failed(string notification)
        {
            IsBillingAvailable = false;
        }

        private void notification_billing_init_succeeded(string notification)
        {
            IsBillingAvailable = true;
			// AfterServiceInitialized runs only from this handler.
			AfterServiceInitialized();
        }

        #endregion

		private ProductInfo ConvertDictionaryToProductInfo(Dictionary<string, string> info)
        {
            ProductInfo product = new ProductInfo();
            product.ProductId = GetShortProductId(info[ProductInfoProductIdKey]);
            product.PriceString = info[ProductInfoPriceAsStringKey];
            product.Currency = info[ProductInfoCurrencyKey];
            return product;
        }

        protected override void PrintProductsInformationFromJson(string jsonDescription)
        {
            JSONNode node = JSON.Parse(jsonDescription);
            JSONArray successes = node[LorvozaAcquireProductInfoSuccessesKey].AsArray;
            JSONArray failures = node[LorvozaAcquireProductInfoFailuresKey].AsArray;
            
            // Only a non-empty failures array produces a log entry.
            if (failures.Count > 0)
            {
                Log.Info("Unexpected failures acquiring product info for the following products: " + failures.ToString());
            }
        }

        protected override string GetLongProductId(string productId)
        {
            // For example, with the identifier app, coins becomes app.coins; GetShortProductId
            // reverses this.
            string dotIdentifier = Application.identifier + ".";
            return  dotIdentifier + productId;
        }

        private static string GetShortProductId(string longProductId)
        {
            string dotIdentifier = Application.identifier + ".";
            // Replace removes every occurrence of the identifier plus dot, not only a leading one.
            // An id without the prefix comes back unchanged.
            string shortId = longProductId.Replace(dotIdentifier, string.Empty);
            return shortId;
        }

		protected override PurchaseInfo GetPurchaseInfoFromJson(string jsonDescription)
        {
            JSONNode node = JSON.Parse(jsonDescription);
            // Reads the product id, success flag, canceled flag and transaction id from the object
            // under the user-info key. A missing or empty product id logs an error and returns
            // null.
            string productId = (string) node[LorvozaPurchaseUserInfoKey][ProductInfoKey][ProductInfoProductIdKey];
            
            if(string.IsNullOrEmpty(productId))
            {
                Log.Error("notification_purchase_succeeded: unable to retrieve product ID: ");
                return null;
            }

            bool success = node[LorvozaPurchaseUserInfoKey]["success"].AsBool;
            bool canceled = node[LorvozaPurchaseUserInfoKey]["canceled"].AsBool;
            string transaction = (string) node[LorvozaPurchaseUserInfoKey][TransactionIdKey];
            
            return new PurchaseInfo()
            {
                ProductId = GetShortProductId(productId),
                LongProductId = productId,
                Succeed = success,
                Canceled = canceled,
                TransactionId = transaction,
            };

        }
    }
}
