/*
 * A single spawn call for a cell animation.
 */
namespace ValroNex.Match3.View.Cell
{
	public interface CellAnimHandler
	{
		void Spawn();
	}
}
