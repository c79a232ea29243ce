/*
 * Declares a single contract for buying a shop animal, with the outcome returned as a bool.
 */
using ValroNex.Farm.Database;

namespace ValroNex.Farm.Shop {
	public interface ByingHandler {
		bool BuyAnimal(ShopController.ShopAnimal currentItem);
	}
}
