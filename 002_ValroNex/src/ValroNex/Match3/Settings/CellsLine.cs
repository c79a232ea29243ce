/*
 * Row of cells; new slots copy the last cell, or become Cell.Empty when the row is empty or ends
 * in null.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class CellsLine : FieldLine<Cell> {

		public CellsLine() : base() {

		}

		public CellsLine(Cell[] cells) : base(cells) {

		}

		protected override Cell GetLastElement() {
			Cell cell = base.GetLastElement();
			if (cell == null) {
				cell = Cell.Empty;
			}
			return cell;
		}

	}
}
