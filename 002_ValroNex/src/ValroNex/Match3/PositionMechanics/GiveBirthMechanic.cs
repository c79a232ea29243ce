using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	// A chip that was given a child (a bonus made by a match, a booster, a bomb's second stage)
	// is replaced by it. It must come first in the container's list, so that the new chip, in its
	// Create state, is left alone by the mechanics after it.
	public class GiveBirthMechanic : AbstractPositionMechanic
	{
		public GiveBirthMechanic(AddModification addModification) : base(addModification)
		{
		}

		protected override bool NeedProcess(Field activeField, Point position, ProcessInfo info)
		{
			return activeField.HasCell(position) && activeField.Chips[position].Child != null;
		}

		protected override void Process(Field activeField, Point position, ProcessInfo info, int? chipsRemoved = null)
		{
			var chip = activeField.Chips[position];
			var child = chip.Child;
			chip.Child = null;
			AddModification(new GiveBirthToChip(position, child), activeField);
		}
	}
}
