/*
 * Builds chip grids either from level settings or from an existing chip matrix. Each constructor
 * sizes the base grid first and then fills every cell row by row, so no cell is left at its
 * default value.
 */
namespace ValroNex.Match3
{
	public class ChipGrid : GridField<Chip>
	{
		public ChipGrid(int x = 0, int y = 0) : base(x, y) { }

		public ChipGrid(Point size) : base(size) { }

		public ChipGrid(ValroNex.Match3.Settings.BaseChipsMatrix baseChipMatrix)
			: base(baseChipMatrix.Size)
		{
			for (int i = 0; i < Height; ++i)
				for (int j = 0; j < Width; ++j)
					this[i, j] = new Chip(baseChipMatrix[i, j]);
		}

		/// <summary>
		/// Every chip is cloned, so this grid holds its own chip objects rather than the ones in
		/// the source matrix.
		/// </summary>
		public ChipGrid(ChipsMatrix baseChipMatrix)
			: base(baseChipMatrix.Size)
		{
			for (int i = 0; i < Height; ++i)
				for (int j = 0; j < Width; ++j)
					this[i, j] = baseChipMatrix[i, j].clone;
		}

		/// <summary>
		/// Each chip is built from the base chip and barrier at the same cell, and then gets that
		/// cell's move timer from the config.
		/// </summary>
		public ChipGrid(
			ValroNex.Match3.Settings.BaseChipsMatrix baseChips,
			ValroNex.Match3.Settings.BarrierMatrix barriers,
			ValroNex.Match3.Settings.MoveTimerConfig moveTimerConf)
			: base(baseChips.Size)
		{
			for (int i = 0; i < Height; ++i)
				for (int j = 0; j < Width; ++j)
				{
					var baseChip = baseChips[i, j];
					var barrier = barriers[i, j];
					var chip = new Chip(baseChip, barrier);

					chip.MoveTimer = moveTimerConf.GetMoves(i, j);

					this[i, j] = chip;
				}
		}
	}
}
