/*
 * Animation step that starts the queue's Dismiss, yields phases 0 and 1, and clears the chip's
 * queue only after both.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class Dismiss : ChipAnimation
    {
        public Dismiss(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.Dismiss();
            yield return 0;

            yield return 1;
            Queue.ClearQueue();
        }
    }
}
