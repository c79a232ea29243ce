/*
 * Animation step that calls PutTogether and moves the chip by its displacement over the full
 * duration. After yielding phase 0, it calls DismissSilently and clears the chip's queue.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class PutTogether : ChipAnimation
    {
        private Vector3 displacement;

        public PutTogether(ChipAnimationQueue queue, Vector3 displacement, Duration time) : base(queue, time)
        {
            this.displacement = displacement;
        }


        protected override IEnumerable DuringCoroutine()
        {
            Queue.PutTogether();
            Queue.Move(displacement, Time.Duration);
            yield return 0;

            Queue.DismissSilently();
            Queue.ClearQueue();
        }
    }
}
