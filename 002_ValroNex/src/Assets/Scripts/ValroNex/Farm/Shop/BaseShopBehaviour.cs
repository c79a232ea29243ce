/*
 * Opens and closes a shop.
 */
namespace ValroNex.Farm.Shop
{
	public interface BaseShopBehaviour
	{
		void Open();

		void Close();
	}
}
