/*
 * Animation step that starts the background swap, calls SwapBackgroundEnd(false) after yielding 0,
 * and calls SwapBackgroundFinish after yielding 1.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class SwapBackground : ChipAnimation
    {
        private Vector3 displacement;

        public SwapBackground(ChipAnimationQueue queue, Vector3 displacement, Duration time) :
            base(queue, time)
        {
            this.displacement = displacement;
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.SwapBackground();
            // One move spans both phases, so phase times of 0.1 and 0.2 give a single 0.3 move.
            Queue.Move(displacement, Time[0] + Time[1]);

            yield return 0;
            Queue.SwapBackgroundEnd(false);

            yield return 1;
            Queue.SwapBackgroundFinish();
        }
    }
}
