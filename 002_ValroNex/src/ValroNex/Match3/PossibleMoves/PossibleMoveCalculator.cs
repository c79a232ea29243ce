using Discord;
using ValroNex.Match3.FieldMechanics.CreateBonus;

namespace ValroNex.Match3.PossibleMoves
{
	// Finds the swap that makes the biggest match, for the hint: the matched chips, with the moved
	// one at the cell it comes from (SwapPoint is where it goes). Empty when there is no move.
	[InjectableObject(InjectableScope.Level)]
	public class PossibleMoveCalculator
	{
		public MatchLine FindBestSwap(Field field)
		{
			var grid = new MatchGrid(field);
			MatchLine best = MatchLine.Empty;
			for (int x = 0; x < field.SizeX; x++)
				for (int y = 0; y < field.SizeY; y++)
				{
					var from = new Point(x, y);
					foreach (var to in new[] { new Point(x + 1, y), new Point(x, y + 1) })
					{
						if (!field.Contains(to) || !field.IsSwapAllowed(from) || !field.IsSwapAllowed(to)
							|| field.HasObstaclesOnWay(from, to) || field.Chips[from].NonExist || field.Chips[to].NonExist)
							continue;
						MatchLine line;
						if (field.IsMoveGivesBonusCombination(from, to))
						{
							line = new MatchLine(to, from, to);
						}
						else
						{
							grid.Swap(from, to);
							line = Moved(grid.MatchAt(to), to, from);
							if (line.IsEmpty)
								line = Moved(grid.MatchAt(from), from, to);
							grid.Swap(from, to);
						}
						if (line.Count > best.Count)
							best = line;
					}
				}
			return best;
		}

		// The match found after the swap, with the moved chip shown where it stands now.
		private static MatchLine Moved(MatchLine match, Point destination, Point origin)
		{
			var result = new MatchLine();
			if (match.IsEmpty)
				return result;
			result.SwapPoint = destination;
			foreach (var p in match.Points)
				result.Add(p == destination ? origin : p);
			return result;
		}
	}
}
