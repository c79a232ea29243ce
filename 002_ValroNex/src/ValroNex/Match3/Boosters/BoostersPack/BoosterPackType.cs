/*
 * Booster pack kinds numbered 0 to 6, with the same names and numbers as the first seven
 * BoosterType members.
 */
namespace ValroNex.Match3.Boosters.BoostersPack
{
	public enum BoosterPackType
	{
		Moves = 0,
		DeleteChip = 1,
		SwapChips = 2,
		ColorBomb = 3,
		PassiveLineBombs = 4,
		PassiveAOEBombs = 5,
		PassiveColorBombs	= 6
	}
}
