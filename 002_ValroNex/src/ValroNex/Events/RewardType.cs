/*
 * Event reward kinds with implicit values, from None at 0 to Life at 9. This enum is separate from
 * the daily bonus RewardType and numbered differently.
 */
namespace ValroNex.Events
{
	public enum RewardType
	{
		None,
		Diamond,
		EventCurrency,
		Booster_DeleteChip,
		Booster_SwapChips,
		Booster_ColorBomb,
		Booster_PassiveLineBombs,
		Booster_PassiveAOEBombs,
		Booster_PassiveColorBombs,
		Life
	}
}
