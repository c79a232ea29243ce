using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics.Teleports
{
	// Moves the chip standing in a teleport entrance to the teleport's exit once that is empty.
	public class TeleportMechanic : FieldMechanic
	{
		public void Process(Field field)
		{
			foreach (var teleport in field.Teleports)
			{
				var entrance = teleport.Entrance;
				var target = teleport.Target(field);
				if (field.Contains(entrance) && field.Chips[entrance].CanFall && field.Cells[entrance].IsFallAllowed
					&& field.CanFallTo(target))
				{
					Modify(new TeleportChip(entrance, target), field);
				}
			}
		}
	}
}
