using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// Gravity: each chip falls one cell at a time towards its cell's direction, into an empty
	// cell with no wall between.
	public class FallMechanic : FieldMechanic
	{
		public void Process(Field field)
		{
			bool moved = true;
			while (moved)
			{
				moved = false;
				field.ForEachReverse((point, chip, cell) =>
				{
					Point target;
					if (CanMove(field, point, out target))
					{
						Modify(new Fall(point, target), field);
						moved = true;
					}
				});
			}
		}

		public bool CanMove(Field field, Point position)
		{
			Point target;
			return CanMove(field, position, out target);
		}

		private bool CanMove(Field field, Point position, out Point target)
		{
			target = position.GetNextPointByDirection(field.Cells[position].Direction);
			return CanLeave(field, position) && field.CanFallTo(target) && field.NoObstaclesOnWay(position, target);
		}
	}
}
