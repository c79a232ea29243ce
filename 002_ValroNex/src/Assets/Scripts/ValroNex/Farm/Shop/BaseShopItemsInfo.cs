/*
 * Exposes the shop animals as a read-only array, an update call, and the index of the last unlock
 * on a level.
 */
using ValroNex.Utils;

namespace ValroNex.Farm.Shop
{
  public interface BaseShopItemsInfo
  {
    void UpdateAll();

    ReadOnlyArray<BaseShopController.ShopAnimal> ShopAnimals { get; }

    int IndexLastUnlockOnLevel { get; }
  }
}
