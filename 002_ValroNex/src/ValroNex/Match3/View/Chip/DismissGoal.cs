/*
 * Animation step that plays the goal dismiss and yields phase 0, then calls the queue's
 * DismissSilently and clears its queue.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using Object = UnityEngine.Object;

namespace ValroNex.Match3.View.Chip
{
    public class DismissGoal : ChipAnimation
    {
        public DismissGoal(ChipAnimationQueue queue, Duration time) :
            base(queue, time)
        {
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.DismissGoal();
            yield return 0;

            Queue.DismissSilently();
            Queue.ClearQueue();
        }
    }
}
