/*
 * What a surprise box yields, with fixed values and None at zero.
 */
namespace ValroNex.Match3
{
	public enum SurpriseBoxActionType
	{
		None = 0,
		
		ExtraGoal = 1,
		BonusChip = 2,
		DropItem = 3,
		BlockedExtraGoal = 4
	}
}
