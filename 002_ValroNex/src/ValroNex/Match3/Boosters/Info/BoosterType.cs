/*
 * Booster kinds numbered 0 to 6, plus three aliases.
 */
namespace ValroNex.Match3.Boosters.Info
{
	public enum BoosterType
	{
		Moves = 0,
		DeleteChip = 1,
		SwapChips = 2,
		ColorBomb = 3,
		PassiveLineBombs = 4,
		PassiveAOEBombs = 5,
		PassiveColorBombs	= 6,
		
		/// <summary>
		/// ThreeLines, ThreeBombs and ThreeColorBombs reuse 4 to 6, so each compares equal to its
		/// passive counterpart.
		/// </summary>
		ThreeLines = 4,
		ThreeBombs = 5,
		ThreeColorBombs	= 6
	}
}
