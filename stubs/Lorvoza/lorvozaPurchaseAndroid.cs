// Stand-in for the publisher SDK's Android billing: billing starts only when lorvozaPurchase.PaymentsEnabled (tests), else it reports failure.
using System.Collections.Generic;
using UnityEngine;

public class lorvozaPurchaseAndroid
{
    private static readonly List<string> consumableSkus = new List<string>();

    public static void setupService()
    {
        Debug.Log("[lorvozaPurchaseAndroid] setup");
    }

    public static void startUsingService()
    {
        NotificationCenter.Instance.PostNotification(
            lorvozaPurchase.PaymentsEnabled ? "NOTIFICATION_BILLING_INITIALIZE_SUCCEEDED" : "NOTIFICATION_BILLING_INITIALIZE_FAILED", string.Empty);
    }

    public static void defineConsumableSKUs(List<string> skus)
    {
        consumableSkus.Clear();
        consumableSkus.AddRange(skus);
    }

    public static void beginPurchase(string productId)
    {
        NotificationCenter.Instance.PostNotification(
            lorvozaPurchase.PaymentsEnabled ? "NOTIFICATION_PURCHASE_SUCCEEDED" : "NOTIFICATION_PURCHASE_FAILED", productId);
    }

    public static void completePurchase(string notification)
    {
        Debug.Log("[lorvozaPurchaseAndroid] complete " + notification);
    }

    public static void finishPurchase(string productId)
    {
        if (consumableSkus.Contains(productId))
        {
            NotificationCenter.Instance.PostNotification("NOTIFICATION_PURCHASE_CONSUMPTION_SUCCEEDED", productId);
        }
    }

    public static void restorePurchase(List<string> productIds)
    {
        NotificationCenter.Instance.PostNotification("NOTIFICATION_RESTORE_COMPLETED", string.Empty);
    }

    public static Dictionary<string, string> productInformation(string productId)
    {
        return new Dictionary<string, string>
        {
            { "productID", productId },
            { "priceString", string.Empty },
            { "currency", string.Empty }
        };
    }
}
