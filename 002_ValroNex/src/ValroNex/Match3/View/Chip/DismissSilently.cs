/*
 * Animation step that runs the base During, then calls the queue's DismissSilently and clears its
 * queue within that same During call.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Chip
{
    public class DismissSilently : ChipAnimation
    {
        public DismissSilently(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override void During()
        {
            base.During();

            Queue.DismissSilently();
            Queue.ClearQueue();
        }
    }
}
