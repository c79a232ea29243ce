using System.Collections.Generic;
using ValroNex.Match3.FieldMechanics.CreateBonus;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.PossibleMoves;

namespace ValroNex.Match3.FieldMechanics
{
	// Mixes the plain chips (pairs of them trade places) until the board has no match and at
	// least one move.
	public class ShuffleMechanic : FieldMechanic
	{
		private const int Attempts = 100;

		public ShuffleResult DoProcess(Field field)
		{
			var positions = new List<Point>();
			field.ForEach((point, chip, cell) =>
			{
				if (chip.IsShufflable && chip.IsStop && chip.BonusState == ChipBonusState.Inactive && cell.IsSwapAllowed)
					positions.Add(point);
			});
			if (positions.Count < 3)
				return ShuffleResult.NoChips;

			var grid = new MatchGrid(field);
			var original = new List<ChipType>();
			positions.ForEach(p => original.Add(grid[p]));
			var moves = new PossibleMoveCalculator();
			for (int attempt = 0; attempt < Attempts; attempt++)
			{
				var order = new List<Point>(positions);
				for (int i = order.Count - 1; i > 0; i--)
				{
					int j = UnityEngine.Random.Range(0, i + 1);
					var t = order[i];
					order[i] = order[j];
					order[j] = t;
				}
				for (int i = 0; i + 1 < order.Count; i += 2)
					grid.Swap(order[i], order[i + 1]);

				if (!HasMatch(grid, positions) && HasMove(field, grid, moves))
				{
					for (int i = 0; i + 1 < order.Count; i += 2)
						Modify(new FieldModifications.Shuffle(order[i], order[i + 1]), field);
					if (order.Count % 2 == 1)
						Modify(new FieldModifications.Shuffle(order[order.Count - 1], order[order.Count - 1]), field);
					return ShuffleResult.Success;
				}
				for (int i = 0; i < positions.Count; i++)
					grid.Set(positions[i], original[i]);
			}
			return ShuffleResult.NoMoves;
		}

		private static bool HasMatch(MatchGrid grid, List<Point> positions)
		{
			foreach (var p in positions)
				if (!grid.MatchAt(p).IsEmpty)
					return true;
			return false;
		}

		// Whether the shuffled colours leave a move: the field's chips are recoloured in a copy.
		private static bool HasMove(Field field, MatchGrid grid, PossibleMoveCalculator moves)
		{
			var copy = field.CloneElements();
			copy.ForEach((point, chip, cell) =>
			{
				if (grid[point] != ChipType.None)
					chip.Type = grid[point];
			});
			return !moves.FindBestSwap(copy).IsEmpty;
		}
	}
}
