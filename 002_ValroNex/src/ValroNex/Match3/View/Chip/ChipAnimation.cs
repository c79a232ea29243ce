/*
 * Common base that ties every chip animation to a ChipAnimationQueue and a Duration.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public abstract class ChipAnimation : Animation<ChipAnimationQueue>
    {
        protected ChipAnimation(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }
    }
}
