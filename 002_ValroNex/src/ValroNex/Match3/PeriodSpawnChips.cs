/*
 * Mutable holder pairing a chip with an integer period.
 */
namespace ValroNex.Match3
{
	public class PeriodSpawnChips
	{
		public Chip chip;
		public int period;
	}
}
