using System.Collections.Generic;
using ValroNex.Match3.FieldMechanics.CreateBonus;
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.PossibleMoves;

namespace ValroNex.Match3.FieldMechanics
{
	// Mixes the plain chips (pairs of them trade places) so that the board has no match and at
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

			var start = new MatchGrid(field);
			var grid = new MatchGrid(field);
			var moves = new PossibleMoveCalculator();
			for (int attempt = 0; attempt < Attempts; attempt++)
			{
				// Each chip in turn trades places with a random one not yet placed (or stays) so that
				// neither of the two stands in a line with the chips placed before.
				positions.ForEach(p => grid.Set(p, ChipType.None));
				var left = new List<Point>(positions);
				var pairs = new List<Point>();
				var stuck = false;
				while (left.Count > 0 && !stuck)
				{
					var p = left[0];
					left.RemoveAt(0);
					var candidates = new List<Point>(left);
					for (int i = candidates.Count - 1; i > 0; i--)
					{
						int j = UnityEngine.Random.Range(0, i + 1);
						var t = candidates[i];
						candidates[i] = candidates[j];
						candidates[j] = t;
					}
					candidates.Add(p);
					stuck = true;
					foreach (var q in candidates)
					{
						grid.Set(p, start[q]);
						grid.Set(q, start[p]);
						if (grid.MatchAt(p).IsEmpty && grid.MatchAt(q).IsEmpty)
						{
							left.Remove(q);
							pairs.Add(p);
							pairs.Add(q);
							stuck = false;
							break;
						}
						grid.Set(p, ChipType.None);
						grid.Set(q, ChipType.None);
					}
				}

				if (!stuck && HasMove(field, grid, moves))
				{
					for (int i = 0; i < pairs.Count; i += 2)
						Modify(new FieldModifications.Shuffle(pairs[i], pairs[i + 1]), field);
					return ShuffleResult.Success;
				}
			}
			return ShuffleResult.NoMoves;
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
