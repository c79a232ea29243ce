/*
 * A shop entry with a price and lock status that fills a list element and tries a purchase.
 */
namespace ValroNex.Farm.Shop
{
  public interface ShopItem
  {
    int Price { get; }
    ShopLockStatus LockStatus { get; }

    void SetupListElement( ListView listView, ListElement view );

    bool TryBuy();
  }
}
