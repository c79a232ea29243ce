/*
 * Lowers a cell's blocker by a given amount and plays the break animation and sound. The cell is
 * marked as animating until the animation's first iteration.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
	public class BreakBlocker : FieldModification
	{
		public BreakBlocker(Point position, int decrement)
		{
			this.position = position;
			this.decrement = decrement;
		}

		public override void Modify(Field field, PositionMechanicsBox mechanic)
		{
			field.Cells[position].Blocker.Value -= decrement;
			field.Cells[position].StartAnimation();
			// The animation waits for this modification's Before delay, with no trailing delay.
			var saveDelays = new Delays(Before, 0);
			// The view receives a copy of the cell as it stands after the decrement.
			Cell saveCell = field.Cells[position].clone;

			viewController.CellBreakBlocker(position, saveCell, saveDelays.AddDelays)
				.OnStart(PlayBreakSound)
				.OnIteration (0, field.Cells[position].EndAnimation);
		}

		void PlayBreakSound()
		{
			string sound = string.Empty;
			// The sound is chosen from the blocker type when the animation starts. Only Stone and
			// SuperStone have break sounds; other types play nothing.
			switch (Field.Cells[position].Blocker.Type) {
				case BlockerType.Stone:
					sound = "wood_blocker_break";
					break;

				case BlockerType.SuperStone:
					sound = "stone_blocker_break";
					break;
			}
			if (!string.IsNullOrEmpty(sound)) {
				audioManager.PlaySound(sound);
			}
		}

		private Point position;
		private int decrement;
	}
}
