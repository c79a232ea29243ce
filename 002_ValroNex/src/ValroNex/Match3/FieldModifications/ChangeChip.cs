/*
 * Replaces a chip's type and bonus type at a position. The chip's state is Create until the new
 * chip's view update finishes and sets CreateEnd.
 */
using UnityEngine;

using AddDelays = ValroNex.AnimationQueue.AddDelays;

namespace ValroNex.Match3.FieldModifications
{
	public class ChangeChip: FieldModification
	{
		private Point position;
		private BaseChip chip;

		public ChangeChip(Point position, BaseChip chip)
		{
			this.position = position;
			this.chip = chip;
		}


		public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanics)
		{
			field.Chips[position].State = ChipState.Create;
			// A non-simple chip is dismissed first. The new chip is created on the dismiss
			// animation's first iteration with IgnoreDelays, because the timing already comes from
			// the dismiss. A simple chip is replaced at once with the normal delays.
			if (!field.Chips[position].Type.IsSimpleChip()) {
				viewController.DismissChip(position, AddDelays)
					.OnIteration(0, () => CreateNewChip(field, IgnoreDelays));
			} else {
				CreateNewChip(field, AddDelays);
			}
		}

		protected void CreateNewChip(Field field, AnimationQueue.AddDelays delays)
		{
			// Only the type and bonus type are copied; the rest of the existing chip is kept.
			field.Chips[position].Type = chip.Type;
			field.Chips[position].BonusType = chip.BonusType;

			viewController.CreateChip(position, chip);
			viewController.UpdateChip(position, chip, delays)
				.OnFinish(() => field.Chips[position].State = ChipState.CreateEnd);
		}
	}
}
