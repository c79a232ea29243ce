/*
 * Move counts per field position, taken either as a Point or as x and y.
 */
namespace ValroNex.Match3.Settings
{
	public interface MoveTimerConfig
	{
		int GetMoves(Point point);
		int GetMoves(int x, int y);
	}
}
