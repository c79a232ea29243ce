/*
 * Holds a grid of Cell values; the constructor that takes a settings matrix sizes the grid from it
 * and fills each position with the clone of the matching settings cell.
 */
namespace ValroNex.Match3
{
	public class CellGrid : GridField<Cell>
	{
		public CellGrid(int x = 0, int y = 0) : base(x, y) {}
		public CellGrid(Point size) : base(size) {}

		public CellGrid(Settings.CellsMatrix rect) : base(rect.Size)
		{
			for(int i = 0; i < Height;i++)
				for(int k = 0; k < Width; k++)
				this[i, k] = rect[i, k].clone;
		}
	}
}
