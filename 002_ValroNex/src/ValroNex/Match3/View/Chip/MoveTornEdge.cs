/*
 * Animation step in three phases: TeleportStart, then a move by the difference of the two local
 * positions over Time[1], then TeleportEnd. Each call is followed by a yield of 0, 1 and 2 in
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using Object = UnityEngine.Object;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class MoveTornEdge : ChipAnimation
    {
        private Vector3 from;
        private Vector3 to;

        public MoveTornEdge(ChipAnimationQueue queue, Vector3 from, Vector3 to, Duration time) :
            base(queue, time)
        {
            this.from = from;
            this.to = to;
        }

        protected override IEnumerable DuringCoroutine()
        {
            // For from (1,0,0) and to (4,0,0), dir is (3,0,0).
            Vector3 dir = to - from;
            Queue.TeleportStart();
            yield return 0;

            Queue.Move(dir, Time[1]);
            yield return 1;

            Queue.TeleportEnd();
            yield return 2;
        }
    }
}
