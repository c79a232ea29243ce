using ValroNex.Match3.FieldMechanics.CreateBonus;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// A player's swap of two neighbouring cells: it goes through when it makes a match or puts two
	// bonuses (or a colour bomb and a chip) together, and is swapped back otherwise. A chip may
	// also be moved into an empty cell, on the same terms.
	public class ChipSwap : FieldMechanic
	{
		public void Process(Field field, Point from, Point to)
		{
			if (!field.Contains(from) || !field.Contains(to))
				return;
			var delta = to - from;
			if (delta.MinLength != 0 || delta.MaxLength != 1 || field.HasObstaclesOnWay(from, to))
				return;

			if (field.Chips[from].NonExist)
			{
				var temp = from;
				from = to;
				to = temp;
			}
			var fromChip = field.Chips[from];
			var toChip = field.Chips[to];
			if (fromChip.NonExist)
				return;

			if (toChip.NonExist)
			{
				if (!field.IsSwapAllowed(from) || !field.Cells[to].IsSwapAllowed || !toChip.IsStop || !field.Cells[to].CanContainChip)
				{
					Modify(new NegativeReaction(from), field);
					return;
				}
				if (MakesMatch(field, from, to))
					Modify(new EmptySwap(from, to), field);
				else
					Modify(new EmptyWrongSwap(from, to), field);
				return;
			}

			if (!field.IsSwapAllowed(from) || !field.IsSwapAllowed(to))
			{
				Modify(new NegativeReaction(field.IsSwapAllowed(from) ? to : from), field);
				return;
			}
			if (field.IsMoveGivesBonusCombination(from, to))
				Modify(new CreateCombination(from, to), field);
			else if (MakesMatch(field, from, to))
				Modify(new Swap(from, to), field);
			else
				Modify(new WrongSwap(from, to), field);
		}

		public static bool MakesMatch(Field field, Point from, Point to)
		{
			var grid = new MatchGrid(field);
			grid.Swap(from, to);
			return !grid.MatchAt(from).IsEmpty || !grid.MatchAt(to).IsEmpty;
		}
	}
}
