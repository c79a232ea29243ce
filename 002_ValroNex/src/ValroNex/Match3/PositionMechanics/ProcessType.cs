/*
 * Bit flags for what processing touches, so chip, tile, blocker and container combine; None is
 * zero.
 */
namespace ValroNex.Match3.PositionMechanics
{
	public enum ProcessType
	{
		None = 0,
		
		Chip = 1 << 0,
		Tile = 1 << 1,
		Blocker = 1 << 2,
		Container = 1 << 3
	}
}
