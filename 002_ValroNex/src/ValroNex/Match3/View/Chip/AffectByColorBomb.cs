/*
 * Animation step that runs the base During and then calls the queue's AffectByColorBomb for the
 * chip.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class AffectByColorBomb : ChipAnimation
    {
        public AffectByColorBomb(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override void During()
        {
            base.During();

            Queue.AffectByColorBomb();
        }
    }
}
