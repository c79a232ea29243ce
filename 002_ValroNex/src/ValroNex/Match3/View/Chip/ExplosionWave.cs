/*
 * Animation step that runs the base During, then passes the force vector and the full duration to
 * the queue's ExplosionWave.
 */
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class ExplosionWave : ChipAnimation
    {
        public ExplosionWave(ChipAnimationQueue queue, Duration time, Vector3 force) :
            base(queue, time)
        {
            this.force = force;
        }

        private Vector3 force { get; set; }

        protected override void During()
        {
            base.During();

            Queue.ExplosionWave(force, Time.Duration);
        }
    }
}
