/*
 * Runs in-app purchases on iOS through the lorvoza purchase object and its notification center.
 * InitializePurchaseService registers five observers and starts the service. It then prefixes each
 * product ID with the application identifier and requests information for those products. Native
 * results arrive as JSON strings in the notification handlers, which parse them into PurchaseInfo
 * or ProductInfo and pass the outcome to the base class or the restore event. While
 * restoreInProgress is set, each purchase-succeeded notification increments restoreCount, and the
 * next restore-succeeded or restore-failed notification clears the flag and reports that count.
 */
using System.Collections.Generic;
using SimpleJSON;
using Discord;
using UnityEngine;

using Json = SimpleJSON.JSON;

namespace ValroNex.Common.Lorvoza
{
    internal class IosPurchaseController : AbstractPurchaseController
    {
        /// <summary>
        /// Top-level key of a purchase notification; the object under it holds productInfo,
        /// success, canceled and transactionId.
        /// </summary>
        private const string LorvozaPurchaseUserInfoKey = "LORVOZA_PURCHASE_OBJECT_USER_INFO_KEY";

        /// <summary>
        /// Keys of the success and failure ID arrays in a product-information notification.
        /// </summary>
        private const string LorvozaAcquireProductInfoSuccessesKey = "LORVOZA_ACQUIRE_PRODUCT_INFO_SUCCESSES_KEY";
        private const string LorvozaAcquireProductInfoFailuresKey = "LORVOZA_ACQUIRE_PRODUCT_INFO_FAILURES_KEY";

        /// <summary>
        /// Keys read from a single product's information JSON by ConvertJsonToProductInfo.
        /// </summary>
        private const string ProductInfoPriceKey = "price";
        private const string ProductInfoCurrencyKey = "currency";

        private const string ProductInfoKey = "productInfo";
        private const string ProductInfoProductIdKey = "productID";
        private const string ProductInfoPriceAsStringKey = "priceString";

        private const string TransactionIdKey = "transactionId";

        public override event RestoreCompleteDelegate onRestoreComplete;
        public override event System.Action onProductInformationReady;

        private NotificationHandler purchaseProductInformationHandler;
        private NotificationHandler purchaseSucceedHandler;
        private NotificationHandler purchaseFailedHandler;

        private NotificationHandler restoreSucceedHandler;
        private NotificationHandler restoreFailedHandler;

        #region AbstractPurchaseController implementation

        protected override void InitializePurchaseService()
        {
            // Observers are registered before startService and the product request, so the
            // handlers are in place for any notification those calls raise.
            AddObserversToNotificationCenter();

            lorvozaPurchase.startService();

            // Rewrites the shared list in place. For example, with identifier com.example.game,
            // gems_small becomes com.example.game.gems_small, and GetProductsInfo later looks up
            // these long IDs.
            for (int i = 0; i < productIdList.Count; i++)
            {
                productIdList[i] = Application.identifier + "." + productIdList[i];
            }
            lorvozaPurchase.acquireProductInformationForProducts(productIdList);

            // If the purchase object reports purchase activity already in progress at start-up, a
            // restore is requested right away.
            if (lorvozaPurchase.purchaseActivityInProgress())
            {
                lorvozaPurchase.restorePurchases();
            }
        }

        protected override bool CanStartPurchase(string productId)
        {
            // Both the platform payment check and the purchase object's per-product check must
            // pass.
            return PlatformRemoteService.CanMakePayments() && lorvozaPurchase.canStartPurchase(productId);
        }

        protected override void StartPurchase(string productId)
        {
            lorvozaPurchase.startPurchase(productId);
        }

        public override List<ProductInfo> GetProductsInfo()
        {
            var productInfoList = new List<ProductInfo>();
            foreach (var productId in productIdList)
            {
                string jsonData = string.Empty;
                // Products whose lookup fails or returns an empty JSON object are left out, so the
                // list can be shorter than productIdList or empty.
                var status = lorvozaPurchase.productInformation(productId, ref jsonData);

                if (status && (jsonData != "{}"))
                {
                    productInfoList.Add(ConvertJsonToProductInfo(jsonData));
                }
            }

            return productInfoList;
        }

        public override void Restore()
        {
            base.Restore();
            lorvozaPurchase.restorePurchases();
        }

        #endregion

        #region Notification Center Observers

        void AddObserversToNotificationCenter()
        {
            // The handlers are kept in fields so the same instances can be passed to
            // RemoveObserver; notification names must match between the add and remove calls.
            purchaseProductInformationHandler = new NotificationHandler(notification_purchase_productinformation);
            purchaseSucceedHandler = new NotificationHandler(notification_purchase_succeeded);
            purchaseFailedHandler = new NotificationHandler(notification_purchase_failed);

            restoreSucceedHandler = new NotificationHandler(notification_restore_succeeded);
            restoreFailedHandler = new NotificationHandler(notification_restore_failed);

            NotificationCenter.Instance.AddObserver(purchaseProductInformationHandler, "NOTIFICATION_PURCHASE_PRODUCTINFORMATION");
            NotificationCenter.Instance.AddObserver(purchaseSucceedHandler, "NOTIFICATION_PURCHASE_SUCCEEDED");
            NotificationCenter.Instance.AddObserver(purchaseFailedHandler, "NOTIFICATION_PURCHASE_FAILED");

            NotificationCenter.Instance.AddObserver(restoreSucceedHandler, "NOTIFICATION_RESTORE_SUCCEEDED");
            NotificationCenter.Instance.AddObserver(restoreFailedHandler, "NOTIFICATION_RESTORE_FAILED");
        }

        protected override void RemoveObserversFromNotificationCenter()
        {
            NotificationCenter.Instance.RemoveObserver(purchaseProductInformationHandler, "NOTIFICATION_PURCHASE_PRODUCTINFORMATION");
            NotificationCenter.Instance.RemoveObserver(purchaseSucceedHandler, "NOTIFICATION_PURCHASE_SUCCEEDED");
            NotificationCenter.Instance.RemoveObserver(purchaseFailedHandler, "NOTIFICATION_PURCHASE_FAILED");

            NotificationCenter.Instance.RemoveObserver(restoreSucceedHandler, "NOTIFICATION_RESTORE_SUCCEEDED");
            NotificationCenter.Instance.RemoveObserver(restoreFailedHandler, "NOTIFICATION_RESTORE_FAILED");

            // Removes this class's five observers first, then runs the base implementation.
            base.RemoveObserversFromNotificationCenter();
        }

        #endregion

        #region Notification Handlers

        public void notification_purchase_productinformation(string notification)
        {
            // Only logs failed IDs; listeners are still told the information is ready even when
            // some products failed.
            PrintProductsInformationFromJson(notification);

            if (onProductInformationReady != null)
            {
                onProductInformationReady();
            }
        }

        public void notification_purchase_succeeded(string notification)
        {
            // A payload without a product ID yields null and skips completion, but restoreCount
            // still increments during a restore.
            var purchaseInfo = GetPurchaseInfoFromJson(notification);

            if (purchaseInfo != null)
            {
                // The purchase is reported before finishPurchase is sent for the long ID; revenue
                // is logged only if product information for that ID can be read.
                InvokePurchaseComplete(purchaseInfo);

                lorvozaPurchase.finishPurchase(purchaseInfo.LongProductId);

                ProductInfo pInfo = GetProductInfo(purchaseInfo.LongProductId);
                if (pInfo != null)
                {
                    lorvozaGameReporting.logKochavaCustomEvent("revenue", pInfo.PriceString);
                }
            }

            if (restoreInProgress)
            {
                restoreCount++;
            }
        }

        public void notification_purchase_failed(string notification)
        {
            // Failure payloads take the same completion path; the Succeed and Canceled flags read
            // from the JSON carry the outcome.
            var purchaseInfo = GetPurchaseInfoFromJson(notification);
            if (purchaseInfo != null)
            {
                InvokePurchaseComplete(purchaseInfo);
            }
        }

        public void notification_restore_succeeded(string notification)
        {
            // Only the first restore result after a restore starts is reported; later ones are
            // ignored until the flag is set again.
            if (restoreInProgress)
            {
                restoreInProgress = false;
                onRestoreComplete(new RestoreInfo
                {
                    Succeed = true,
                    ProductsCount = restoreCount
                });
            }
        }

        public void notification_restore_failed(string notification)
        {
            if (restoreInProgress)
            {
                restoreInProgress = false;
                onRestoreComplete(new RestoreInfo
                {
                    Succeed = false,
                    ProductsCount = restoreCount
                });
            }
        }

        #endregion

        #region Interoperability json->unity

        /// <summary>
        /// Same lookup as GetProductsInfo but for one product; returns null when the lookup fails
        /// or the JSON is {}.
        /// </summary>
        private ProductInfo GetProductInfo(string product)
        {
            string jsonData = string.Empty;
            var status = lorvozaPurchase.productInformation(product, ref jsonData);

            if (status && (jsonData != "{}"))
            {
                return ConvertJsonToProductInfo(jsonData);
            }

            return null;
        }

        private ProductInfo ConvertJsonToProductInfo(string jsonDescription)
        {
            ProductInfo pInfo = new ProductInfo();

            JSONNode node = Json.Parse(jsonDescription);

            // The native JSON carries the long ID, which is shortened back to the form the game
            // uses.
            pInfo.ProductId = GetShortProductId(node[ProductInfoProductIdKey]);
            pInfo.PriceString = node[ProductInfoPriceAsStringKey];
            // AsFloat gives the numeric price, while priceString keeps the formatted display text.
            pInfo.Price = node[ProductInfoPriceKey].AsFloat;
            pInfo.Currency = node[ProductInfoCurrencyKey];

            return pInfo;
        }

        protected override void PrintProductsInformationFromJson(string jsonDescription)
        {
            JSONNode node = Json.Parse(jsonDescription);

            JSONArray successProductIds = node[LorvozaAcquireProductInfoSuccessesKey].AsArray;
            JSONArray failureProductIds = node[LorvozaAcquireProductInfoFailuresKey].AsArray;

            // Logs the IDs for which the store returned no information.
            if (failureProductIds.Count > 0)
            {
                Log.Info("Unexpected failures acquiring product info for the following products: " + failureProductIds.ToString());
                return;
            }
        }

        protected override string GetLongProductId(string productId)
        {
            string prefix = UnityEngine.Application.identifier + ".";
            return prefix + productId;
        }

        static string GetShortProductId(string longProductId)
        {
            string prefix = UnityEngine.Application.identifier + ".";

            // Replace removes every occurrence of the prefix, not only a leading one; an ID
            // without the prefix comes back unchanged.
            string result = longProductId.Replace(prefix, string.Empty);

            return result;
        }

        protected override PurchaseInfo GetPurchaseInfoFromJson(string jsonDescription)
        {
            JSONNode node = Json.Parse(jsonDescription);

            Log.Info("GetPurchaseInfoFromJson");

            // The product ID sits under the user-info key, then productInfo, then productID; an
            // empty or missing value makes the method return null.
            string productId = node[LorvozaPurchaseUserInfoKey][ProductInfoKey][ProductInfoProductIdKey];

            if (string.IsNullOrEmpty(productId))
            {
                Log.Error("notification_purchase_succeeded: unable to retrieve product ID: ");
                return null;
            }

            bool success = node[LorvozaPurchaseUserInfoKey]["success"].AsBool;
            bool canceled = node[LorvozaPurchaseUserInfoKey]["canceled"].AsBool;
            string transactionId = node[LorvozaPurchaseUserInfoKey][TransactionIdKey];

            // ProductId holds the short form for game code, while LongProductId keeps the store
            // form used for finishPurchase and product lookups.
            PurchaseInfo purchaseInfo = new PurchaseInfo
            {
                ProductId = GetShortProductId(productId),
                LongProductId = productId,
                Succeed = success,
                Canceled = canceled,
                TransactionId = transactionId
            };

            return purchaseInfo;
        }

        #endregion
    }
}
