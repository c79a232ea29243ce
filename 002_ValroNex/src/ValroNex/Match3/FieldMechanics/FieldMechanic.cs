using Discord;
using UnityDI;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// Base of the field mechanics: each one finds work on the field and hands it to the
	// modifications store as field modifications.
	public abstract class FieldMechanic
	{
		[Dependency]
		private Reference<ModificationsStore> modifications;

		protected FieldMechanic()
		{
			Core.BuildUp(this);
		}

		protected void Modify(FieldModification modification, Field field)
		{
			modifications.Value.Modify(modification, field);
		}

		protected static Point Offset(Direction direction)
		{
			return Point.Zero.GetNextPointByDirection(direction);
		}

		// A chip that may leave its cell by gravity.
		protected static bool CanLeave(Field field, Point position)
		{
			return field.Chips[position].CanFall && field.Cells[position].IsFallAllowed && !field.IsFallFromLocked(position);
		}

		protected static bool IsSettled(Field field)
		{
			bool settled = true;
			field.ForEach((point, chip, cell) =>
			{
				if ((chip.Exists && !chip.IsStop) || !cell.IsStopped || chip.BonusState != ChipBonusState.Inactive)
					settled = false;
			});
			return settled;
		}
	}
}
