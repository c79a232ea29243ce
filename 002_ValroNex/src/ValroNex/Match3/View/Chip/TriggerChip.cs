/*
 * Sets the move timer value on a trigger chip.
 */
namespace ValroNex.Match3.View.Chip
{
	public interface TriggerChip
	{
		void SetMoveTimer(int value);
	}
}
