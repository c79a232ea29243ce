/*
 * Breaks a moving box at one position by marking its chip Dismiss. When the dismiss animation
 * reaches iteration 0, a MovingBox2 is replaced by a new stopped MovingBox chip in both the field
 * and the view. A plain MovingBox is instead marked DismissEnd.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.View;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
	public class BreakMovingBox : FieldModification
	{
		private Point position;

		public BreakMovingBox(Point position)
		{
			this.position = position;
		}

		public override void Modify(Field field, PositionMechanicsBox mechanics)
		{
			Discord.Check.True(field.Chips[position].IsMovingBox, "Break Moving Box: Chip at position {0} has type {1} and state {2}", position, field.Chips[position].Type, field.Chips[position].State);
			var chip = field.Chips[position];
			// The type is captured here because the callback runs later, and only this captured
			// value picks the branch.
			var oldType = chip.Type;
			chip.State = ChipState.Dismiss;
			
			viewController.DismissChip(position, AddDelays)
				.OnIteration(0, () =>
				{
					if (oldType == ChipType.MovingBox2)
					{
						chip = new Chip(ChipType.MovingBox, ChipBonusType.None, ChipState.Stop, ChipBonusState.Inactive, null, null);
						field.Chips[position] = chip;
						viewController.CreateChip(position, chip.BaseChip);
					}
					else if (oldType == ChipType.MovingBox)
					{
						chip.State = ChipState.DismissEnd;
					}
				});
		}
	}
}
