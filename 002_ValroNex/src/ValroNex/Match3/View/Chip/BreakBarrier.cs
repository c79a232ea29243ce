/*
 * Animation step that passes the barrier's new state to the queue, then yields phases 0 and 1 with
 * no further action.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class BreakBarrier : ChipAnimation
    {
        /// <summary>
        /// The barrier state after the hit, handed unchanged to Queue.BreakBarrier.
        /// </summary>
        private Barrier newBarrier;

        public BreakBarrier(ChipAnimationQueue queue, Barrier newBarrier, Duration time) :
            base(queue, time)
        {
            this.newBarrier = newBarrier;
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.BreakBarrier(newBarrier);
            yield return 0;

            yield return 1;
        }
    }
}
