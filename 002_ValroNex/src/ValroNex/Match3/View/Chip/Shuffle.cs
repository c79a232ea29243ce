/*
 * Animation step that yields phase 0 with no action, calls ShuffleStart and yields 1, then moves
 * to an absolute local position over Time[2] and yields 2, and ends with ShuffleEnd.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class Shuffle : ChipAnimation
    {
        private Vector3 toLocal;

        public Shuffle(ChipAnimationQueue queue, Vector3 toLocal, Duration time) : base(queue, time)
        {
            this.toLocal = toLocal;
        }

        protected override IEnumerable DuringCoroutine()
        {
            yield return 0;

            Queue.ShuffleStart();
            yield return 1;

            Queue.MoveTo(toLocal, Time[2]);
            yield return 2;

            Queue.ShuffleEnd();
        }
    }
}
