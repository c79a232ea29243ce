/*
 * Animation step that runs the base During and then calls the queue's BonusPending on the chip.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class BonusPending : ChipAnimation
    {
        public BonusPending(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override void During()
        {
            base.During();

            Queue.BonusPending();
        }
    }
}
