using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// A drop item that reaches a drop spot leaves the field through it and counts for the goal.
	public class DropSpotMechanic : FieldMechanic
	{
		public void Process(Field field)
		{
			foreach (var spot in field.DropSpots)
			{
				var position = spot.Position;
				if (!field.Contains(position))
					continue;
				var chip = field.Chips[position];
				if (chip.IsDropItem && spot.CanPut(chip) && (chip.IsAllowState || chip.State == ChipState.FallEnd)
					&& field.Cells[position].IsStopped)
				{
					Modify(new DropIntoSpot(position, position.GetNextPointByDirection(spot.Direction)), field);
				}
			}
		}
	}
}
