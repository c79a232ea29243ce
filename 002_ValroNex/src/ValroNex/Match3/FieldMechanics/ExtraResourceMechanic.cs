using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// An extra-goal chip standing on a drop spot is collected.
	public class ExtraResourceMechanic : FieldMechanic
	{
		public void Process(Field field)
		{
			foreach (var spot in field.DropSpots)
			{
				var position = spot.Position;
				if (field.Contains(position) && field.Chips[position].Type == ChipType.ExtraGoal && field.Chips[position].IsAllowState && spot.CanPut(field.Chips[position]))
					Modify(new CollectExtraResource(position), field);
			}
		}
	}
}
