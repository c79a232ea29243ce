// Stand-in for the publisher SDK's store: no payment method, so purchases answer unpaid (a test may set PaymentsEnabled).
using System.Collections.Generic;
using UnityEngine;

public class lorvozaPurchase
{
    /// <summary>For tests only: when true, the store grants every purchase it is asked for.</summary>
    public static bool PaymentsEnabled;

    internal static readonly List<string> KnownProducts = new List<string>();

    public static void startService()
    {
        Debug.Log("[lorvozaPurchase] service started, payments " + (PaymentsEnabled ? "enabled" : "unavailable"));
    }

    public static void acquireProductInformationForProducts(List<string> productIds)
    {
        KnownProducts.Clear();
        KnownProducts.AddRange(productIds);
        var ids = "[\"" + string.Join("\",\"", productIds.ToArray()) + "\"]";
        var json = PaymentsEnabled
            ? "{\"LORVOZA_ACQUIRE_PRODUCT_INFO_SUCCESSES_KEY\":" + ids + ",\"LORVOZA_ACQUIRE_PRODUCT_INFO_FAILURES_KEY\":[]}"
            : "{\"LORVOZA_ACQUIRE_PRODUCT_INFO_SUCCESSES_KEY\":[],\"LORVOZA_ACQUIRE_PRODUCT_INFO_FAILURES_KEY\":" + ids + "}";
        NotificationCenter.Instance.PostNotification("NOTIFICATION_PURCHASE_PRODUCTINFORMATION", json);
    }

    public static bool canStartPurchase(string productId)
    {
        return PaymentsEnabled;
    }

    public static bool purchaseActivityInProgress()
    {
        return false;
    }

    public static void startPurchase(string productId)
    {
        var json = "{\"LORVOZA_PURCHASE_OBJECT_USER_INFO_KEY\":{\"productInfo\":{\"productID\":\"" + productId + "\"},\"success\":"
                   + (PaymentsEnabled ? "true" : "false") + ",\"canceled\":false,\"transactionId\":\"\"}}";
        NotificationCenter.Instance.PostNotification(PaymentsEnabled ? "NOTIFICATION_PURCHASE_SUCCEEDED" : "NOTIFICATION_PURCHASE_FAILED", json);
    }

    public static void finishPurchase(string productId)
    {
        Debug.Log("[lorvozaPurchase] finished " + productId);
    }

    public static void restorePurchases()
    {
        NotificationCenter.Instance.PostNotification(PaymentsEnabled ? "NOTIFICATION_RESTORE_SUCCEEDED" : "NOTIFICATION_RESTORE_FAILED", "{}");
    }

    public static bool productInformation(string productId, ref string jsonData)
    {
        if (!PaymentsEnabled || !KnownProducts.Contains(productId))
        {
            jsonData = "{}";
            return false;
        }
        jsonData = "{\"productID\":\"" + productId + "\",\"priceString\":\"\",\"price\":0,\"currency\":\"\"}";
        return true;
    }
}
