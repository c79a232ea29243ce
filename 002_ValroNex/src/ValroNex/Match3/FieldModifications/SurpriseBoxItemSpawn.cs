/*
 * Places a new chip, and optionally a blocker, at a target cell with a coin-trail animation
 * running from the source position. The model changes at once. The view shows the results once the
 * trail's first segment is done.
 */
using UnityEngine;

using AddDelays = ValroNex.AnimationQueue.AddDelays;
using View = ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
	public class SurpriseBoxItemSpawn : FieldModification
	{
		public SurpriseBoxItemSpawn(Point from, Point to, Chip newChip, Blocker newBlocker = null)
		{
			this.from = from;
			this.to = to;
			this.newChip = newChip;
			this.newBlocker = newBlocker;
		}

		public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanics)
		{
			Chip oldChip = field.Chips[to];
			Cell cell = field.Cells[to];

			// The optional blocker is set first. Its spawn animation waits for the trail's first
			// segment, and the cell stays animating until it ends.
			if (newBlocker != null) {
				cell.SetBlocker(newBlocker);
				cell.StartAnimation();
				viewController.SpawnBlocker(to, cell, false, CoinTrailDelay.AddDelays)
					.OnFinish(() => cell.EndAnimation());
			}

			field.Chips[to] = newChip;
			// The chip stays in the Create state until the view update finishes and sets
			// CreateEnd.
			newChip.State = ChipState.Create;
			View.Chip.ChipView chipView = viewController.CreateChipForcely(to, newChip.BaseChip);
			// The chip view is created hidden and only becomes visible when the delayed update
			// starts, so it does not appear before the coin trail arrives.
			chipView.SetActive(false);

			viewController.CoinTrail(from, to, AddDelays);
			viewController.UpdateChip(to, newChip.BaseChip, CoinTrailDelay.AddDelays)
				.OnStart(() => chipView.SetActive(true))
				.OnFinish(() => newChip.State = ChipState.CreateEnd);
		}

		private Delays CoinTrailDelay {
			get {
				// The delay used is the first segment of the coin-trail duration.
				return new DelaysDecorator(this, durations.CoinTrail[0]);
			}
		}

		private Point from;
		private Point to;
		private Chip newChip;
		private Blocker newBlocker;
	}
}
