/*
 * Animation step that runs the base During, then moves the chip by a relative displacement over
 * the whole duration.
 */
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class MoveOnRoad : ChipAnimation
    {
        private Vector3 displacement;

        public MoveOnRoad(ChipAnimationQueue queue, Vector3 displacement, Duration time) : base(queue, time)
        {
            this.displacement = displacement;
        }


        protected override void During()
        {
            base.During();

            Queue.Move(displacement, Time.Duration);
        }
    }
}
