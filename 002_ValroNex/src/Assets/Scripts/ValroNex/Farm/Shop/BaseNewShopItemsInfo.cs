/*
 * Counts of new shop items and new animals, and whether any animal can be bought.
 */
namespace ValroNex.Farm.Shop
{
  public interface BaseNewShopItemsInfo
  {
    int NewShopItems { get; }

    int NewAnimalsNumber { get; }

    bool HasAnimalsThatCanBeBought { get; }
  }
}
