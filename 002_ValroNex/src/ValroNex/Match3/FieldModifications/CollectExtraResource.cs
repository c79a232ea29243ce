/*
 * Collects an extra resource at a position. It can optionally dismiss the chip there. If an extra
 * goal exists, it also flies the resource to the goal spot and applies the goal when the flight
 * ends. Both animations use the base timings shifted by this modification's own Before and After.
 */
using UnityEngine;

using AddDelays = ValroNex.AnimationQueue.AddDelays;
using RuntimeDuration = ValroNex.AnimationQueue.RuntimeDuration;
using Settings = ValroNex.AnimationQueue.Duration;

namespace ValroNex.Match3.FieldModifications
{
	public class CollectExtraResource : FieldModification
	{
		public CollectExtraResource(Point position, bool dismissAnim = true)
		{
			this.position = position;
			this.dismissAnim = dismissAnim;
		}

		public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanics)
		{
			var ripeButton = goalController.CheckExtraGoal();

			if (dismissAnim) {
				field.Chips[position].State = ChipState.Dismiss;

				viewController.DismissChipSilently(position, AddDismissDelay)
					.OnFinish(
						() => field.Chips[position].State = ChipState.DismissEnd
					);
			}

			// The fly animation runs only when an extra goal exists. The dismiss step does not
			// depend on it.
			if (! ripeButton.IsDefault) {
				viewController.AnimateExtraResourceCollecte(
					position, ripeButton.Spot, AddDismissDelay).
					OnFinish(
						ripeButton.Apply
					);
			}
		}

		private RuntimeDuration AddDismissDelay(ValroNex.AnimationQueue.Duration time)
		{
			// The start is pushed back by Before and the last segment is lengthened by After. For
			// example, a base of Before 0.1 and Durations [0.2, 0.3], with a modification Before
			// of 0.4 and After of 0.5, gives Before 0.5 and Durations [0.2, 0.8]. At least one
			// duration is required.
			float[] dismissDurations = time.Durations;
			dismissDurations[dismissDurations.Length - 1] += After;
			return new RuntimeDuration(time.Before + Before, dismissDurations, time.After);
		}

		protected Point position;
		private bool dismissAnim;
	}
}
