/*
 * Animation step that calls the queue's FinishFall with false and yields only phase 0.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class FallFinish : ChipAnimation
    {
        public FallFinish(ChipAnimationQueue queue, Duration time) : base(queue, time)
        {
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.FinishFall(false);
            yield return 0;
        }
    }
}
