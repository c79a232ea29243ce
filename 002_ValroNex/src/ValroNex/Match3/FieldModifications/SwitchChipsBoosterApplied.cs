/*
 * Plays the swap-booster animation and sound for two positions. No field update is shown here;
 * only the view is driven. The side for each end is chosen on its own from its column.
 */
using UnityEngine;

using PositionMechanic = ValroNex.Match3.PositionMechanics.PositionMechanic;
using PositionMechanicsBox = ValroNex.Match3.PositionMechanics.PositionMechanicsBox;
using AddDelays = ValroNex.AnimationQueue.AddDelays;
using Boosters = ValroNex.Match3.Boosters;

namespace ValroNex.Match3.FieldModifications
{
	public class SwitchChipsBoosterApplied  : FieldModification
	{
		private Point from;
		private Point to;

		public SwitchChipsBoosterApplied(Point from, Point to)
		{
			this.from = from;
			this.to = to;
		}

		public override void Animate(View.ViewController view)
		{
			view.DiggingSwapChips(from, to, ChooseSide(from), ChooseSide(to))
				.OnStart(PlaySound);
		}

		void PlaySound()
		{
			audioManager.PlaySound("booster_swap");
		}

		bool ChooseSide(Point point)
		{
			// True for columns past the middle. For example, with SizeY 8, columns 5 to 7 give
			// true.
			return point.y > Field.SizeY / 2;
		}
	}
}
