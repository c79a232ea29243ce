/*
 * Animation step that calls the queue's SeekerTarget, yields phases 0 and 1, and clears the chip's
 * queue only after both.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    internal class SeekerTarget : ChipAnimation
    {
        public SeekerTarget(ChipAnimationQueue queue, Duration time) : base(queue, time)
        {
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.SeekerTarget();
            yield return 0;

            yield return 1;
            Queue.ClearQueue();
        }
    }
}
