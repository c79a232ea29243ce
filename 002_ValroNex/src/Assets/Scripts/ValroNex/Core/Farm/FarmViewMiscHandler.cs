/*
 * Hides the shop notification and reports, as a string, an area enabled for walking.
 */
namespace ValroNex.Farm
{
	public interface FarmViewMiscHandler
	{
		void HideShopNotification();
		
		string GetEnableToWalkArea();
	}
}
