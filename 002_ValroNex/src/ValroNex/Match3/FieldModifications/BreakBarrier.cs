/*
 * Breaks a chip's barrier by a given amount and animates it. UpdateField must run before Animate,
 * because it stores the barrier that Animate uses.
 */
using AddDelays = ValroNex.AnimationQueue.AddDelays;

namespace ValroNex.Match3.FieldModifications
{
	public class BreakBarrier : FieldModification
	{
		public BreakBarrier(Point point, int value = 1)
		{
			this.point = point;
			this.value = value;
		}

		public override void UpdateField(PositionMechanics.PositionMechanicsBox mechanic, Field field)
		{
			chip = field.Chips[point];
			barrier = chip.Barrier;
			// The barrier stays in the Break state until the view animation finishes and sets it
			// to Stop.
			barrier.SetState(BarrierState.Break);
			barrier.Break(value);
		}

		public override void Animate(View.ViewController view)
		{
			view.BreakBarrier(point, barrier, AddDelays)
				.OnFinish(() => barrier.SetState(BarrierState.Stop));
		}


		Point point;
		int value;

		Chip chip;
		Barrier barrier;
	}
}
