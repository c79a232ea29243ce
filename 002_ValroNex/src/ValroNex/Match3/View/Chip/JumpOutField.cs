/*
 * Animation step that sets the chip's transform to a world position, then starts the queue's
 * JumpOutFromField there, timed by the duration's first phase.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class JumpOutField : ChipAnimation
    {
        private Vector3 position;

        public JumpOutField(ChipAnimationQueue queue, Vector3 position, Duration time) : base(queue, time)
        {
            this.position = position;
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.transform.position = position;
            Queue.JumpOutFromField(position, Time[0]);
            yield return 0;
        }
    }
}
