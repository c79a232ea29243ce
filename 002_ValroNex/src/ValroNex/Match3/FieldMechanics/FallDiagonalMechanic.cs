/*
 * Slides chips diagonally after straight gravity. Process asks CanMove of each cell and hands
 * every slide it finds to the store as a Fall. FallFinishedMechanic uses the public CanMove to
 * tell whether a chip can still slide.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// A chip that cannot fall straight slides aside and down into an empty cell that nothing can
	// fill from straight above.
	public class FallDiagonalMechanic : FieldMechanic
	{
		public void Process(Field field)
		{
			field.ForEachReverse((point, chip, cell) =>
			{
				Point target;
				if (CanMove(field, point, out target))
					Modify(new Fall(point, target), field);
			});
		}

		public bool CanMove(Field field, Point position)
		{
			Point target;
			return CanMove(field, position, out target);
		}

		private bool CanMove(Field field, Point position, out Point target)
		{
			target = position;
			if (!CanLeave(field, position))
				return false;
			var direction = field.Cells[position].Direction;
			var down = Offset(direction);
			// A chip that can fall straight never slides; the straight fall belongs to
			// FallMechanic.
			if (field.CanFallTo(position + down) && field.NoObstaclesOnWay(position, position + down))
				return false;
			// The side offset is perpendicular to down, and +side is tried before -side.
			var side = down.x != 0 ? new Point(0, 1) : new Point(1, 0);
			foreach (var offset in new[] { side, Point.Zero - side })
			{
				var candidate = position + down + offset;
				if (field.CanFallTo(candidate) && field.Cells[candidate].Direction == direction
					&& field.NoObstaclesOnWay(position, position + offset, candidate) && field.NoObstaclesOnWay(position, position + down, candidate)
					&& !IsFed(field, candidate, direction, 0))
				{
					target = candidate;
					return true;
				}
			}
			return false;
		}

		// Whether a chip can still come into the cell from straight above.
		private static bool IsFed(Field field, Point position, Direction direction, int depth)
		{
			// The depth cap stops the upward walk on long or looping paths, and the cell then
			// counts as fed.
			if (field.IsFirstPointBySpawn(position) || depth > field.SizeX + field.SizeY)
				return true;
			foreach (var teleport in field.Teleports)
				if (teleport.Target(field) == position)
					return true;
			var above = position - Offset(direction);
			if (!field.HasCell(above) || field.Cells[above].Direction != direction || !field.NoObstaclesOnWay(above, position))
				return false;
			var cell = field.Cells[above];
			var chip = field.Chips[above];
			if (cell.HasBlocker || cell.HasContainer)
				return false;
			if (chip.Exists)
				return chip.CanFall || !chip.IsAllowState;
			// An empty cell above passes the question one cell further up.
			return IsFed(field, above, direction, depth + 1);
		}
	}
}
