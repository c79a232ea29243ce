/*
 * Animation step that moves the chip by a relative displacement over the whole duration, without
 * calling base.During first.
 */
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class DropIntoSpot : ChipAnimation
    {
        public Vector3 displacement;

        public DropIntoSpot(ChipAnimationQueue queue, Vector3 displacement, Duration time) :
            base(queue, time)
        {
            this.displacement = displacement;
        }

        protected override void During()
        {
            Queue.Move(displacement, Time.Duration);
        }
    }
}
