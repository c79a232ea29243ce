/*
 * Bonus kinds with explicit values, so each number stays fixed even if members are reordered.
 */
namespace ValroNex.Match3
{
	public enum ChipBonusType
	{
		None = 0,
		
		Horizontal = 1,
		Vertical = 2,
		AOEStage1 = 3,
		ColorBomb = 4,
		TempCrutch = 5,
		AOEStage2 = 6,
		Seeker = 7,
		AOEComboStage2 = 8,
		BoxWithSeekers = 9
	}
}
