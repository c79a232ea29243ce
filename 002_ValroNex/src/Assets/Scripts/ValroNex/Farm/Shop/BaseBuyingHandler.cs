/*
 * Buys the animal item from the shop and returns a bool.
 */
namespace ValroNex.Farm.Shop
{

  public interface BaseBuyingHandler
  {
    bool BuyAnimal( BaseShopController.ShopAnimal currentItem );
  }
}
