/*
 * Animation step that re-initializes the view with the new chip at its current Position, with
 * inWater false, then calls the queue's UpdateChip.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class UpdateChip : ChipAnimation
    {
        private BaseChip baseChip;

        public UpdateChip(ChipAnimationQueue queue, BaseChip baseChip, Duration time) :
            base(queue, time)
        {
            this.baseChip = baseChip;
        }

        protected override void During()
        {
            base.During();

            Queue.View.Init(baseChip, Queue.View.Position, false);
            Queue.UpdateChip();
        }
    }
}
