/*
 * Animation step that calls the queue's NegativeReaction once and yields only phase 0.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class NegativeReaction : ChipAnimation
    {
        public NegativeReaction(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.NegativeReaction();
            yield return 0;
        }
    }
}
