/*
 * Animation step that starts the queue's Fall and, in the same call, moves the chip by its
 * displacement over the whole duration.
 */
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class FallCycle : ChipAnimation
    {
        public Vector3 displacement;

        public FallCycle(ChipAnimationQueue queue, Vector3 displacement, Duration time)
            : base(queue, time)
        {
            this.displacement = displacement;
        }

        protected override void During()
        {
            base.During();

            Queue.Fall();
            Queue.Move(displacement, Time.Duration);
        }
    }
}
