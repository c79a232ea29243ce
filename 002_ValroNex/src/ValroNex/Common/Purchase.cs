/*
 * Buys products by lot id and restores earlier purchases. Results arrive through events typed with
 * the two delegates rather than through return values, and a further event signals that product
 * info is ready.
 */
using System;
using System.Collections.Generic;

namespace ValroNex.Common
{
  /// <summary>
  /// Each delegate carries a single info argument, RestoreInfo or PurchaseInfo.
  /// </summary>
  public delegate void RestoreCompleteDelegate(RestoreInfo purchase);

  public delegate void PurchaseCompleteDelegate(PurchaseInfo purchase);

  public interface Purchase
  {
    event PurchaseCompleteDelegate onPurchaseComplete;
    event RestoreCompleteDelegate onRestoreComplete;
    event Action onProductInformationReady;

    void Buy(string lotId);
    void Restore();

    List<ProductInfo> GetProductsInfo();
  }
}
