/*
 * Animation step whose During calls the queue's ColorBombActivate without calling base.During
 * first.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class ActivateColorBomb : ChipAnimation
    {
        public ActivateColorBomb(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override void During()
        {
            Queue.ColorBombActivate();
        }
    }
}
