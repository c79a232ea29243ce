/*
 * Lowers a cell's crash tile by a given amount and plays the break animation and grass sound. The
 * cell stays animating until the animation's first iteration.
 */
using UnityEngine;

using PositionMechanicsBox = ValroNex.Match3.PositionMechanics.PositionMechanicsBox;
using AddDelays = ValroNex.AnimationQueue.AddDelays;
using Boosters = ValroNex.Match3.Boosters;

namespace ValroNex.Match3.FieldModifications
{
	public class DecrementCrashTile : FieldModification
	{
		public DecrementCrashTile(Point position, int decrement)
		{
			this.position = position;
			this.decrement = decrement;
		}

		public override void Modify(Field field, PositionMechanicsBox mechanic)
		{
			field.Cells[position].CrashTile.Value -= decrement;
			field.Cells[position].StartAnimation();
			// The view gets a copy of the cell taken after the decrement.
			var saveCell = field.Cells[position].clone;

			viewController.CellBreakCrashTile(position, saveCell, AddDelays)
				.OnStart(PlayBreakSound)
				.OnIteration(0, () => field.Cells[position].EndAnimation());
		}

		void PlayBreakSound()
		{
			audioManager.PlaySound("grass_break");
		}

		private Point position;
		private int decrement;
	}
}
