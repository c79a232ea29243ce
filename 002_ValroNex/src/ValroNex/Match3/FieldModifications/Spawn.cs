/*
 * Puts a new chip of the given type and bonus type into the target position at once and marks it
 * Fall. It is then animated from the spawn position, and FallEnd is set when the animation
 * finishes. The log message shows the chip at the spawn point and the target.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
	public class Spawn : FieldModification
	{
		private Point spawnPosition;
        private Point targetPosition;
		private BaseChip chip;

		public Spawn(Point spawnPosition, Point targetPosition, BaseChip chip)
		{
            this.spawnPosition = spawnPosition;
			this.targetPosition = targetPosition;
			this.chip = chip;
		}

		public override void Modify(Field field, PositionMechanicsBox mechanics)
		{
			// The field is updated before the animation starts, so other logic already sees the
			// chip at the target while it is still visually falling.
			field.Chips[targetPosition] = new Chip(chip.Type, chip.BonusType);
			field.Chips[targetPosition].State = ChipState.Fall;
			viewController.Spawn(spawnPosition, targetPosition, chip)
				.OnFinish(() => { Field.Chips[targetPosition].State = ChipState.FallEnd; });
		}

		protected override string GetNotifyMessage()
		{
			return string.Format(logSettings.GetFormat("fromTo"), 
                GetChipInfo(spawnPosition, chip),
                targetPosition);
		}
	}
}
