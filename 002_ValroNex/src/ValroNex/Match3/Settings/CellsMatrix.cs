/*
 * Grid of cells built from CellsLine rows; it can be sized when constructed.
 */
using System;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class CellsMatrix : FieldRect<CellsLine, Cell> {

		public CellsMatrix() : base() {
			
		}

		public CellsMatrix(Point size) : base(size) {
			
		}

	}
}
