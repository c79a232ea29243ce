/*
 * Creates a bonus at a position by attaching the bonus base chip as a child of the chip there. It
 * then runs position processing with empty process info. The helper method is virtual, so
 * subclasses can pass another parent or a chip count.
 */
using UnityEngine;
using Mechanics = ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
	public class CreateBonus : FieldModification
	{
		public CreateBonus(Point position, BaseChip child)
		{
			this.newBonusPosition = position;
			this.child = child;
		}

		public override void UpdateField(Mechanics.PositionMechanicsBox mechanics, Field field)
		{
			CreateBonusAtPosition(this, mechanics, field, newBonusPosition, child);
		}

		protected virtual void CreateBonusAtPosition(
			ModificationParent parent,
			Mechanics.PositionMechanicsBox mechanics,
			Field field, Point position, BaseChip child, int? chipsForBonus = null)
		{
			Mechanics.ProcessInfo processInfo = Mechanics.ProcessInfo.Empty;
			Chip chip = field.Chips[position];
			
			// A chip that is not already a bonus is set to Dismiss. A bonus chip keeps its state
			// but still gets the child.
			bool chipAlive = ! chip.IsBonus;
			if (chipAlive){
				chip.State = ChipState.Dismiss;
			}
			
			chip.Child = child;
			
			// The parent modification is passed through with the optional chip count. Processing
			// uses empty process info.
			mechanics.ProcessPosition(parent, position, field, processInfo, chipsForBonus);
		}

		protected readonly BaseChip child;
		protected Point newBonusPosition;
	}
}
