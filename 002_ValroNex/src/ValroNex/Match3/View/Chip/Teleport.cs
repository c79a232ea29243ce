/*
 * Animation step that calls TeleportStart and yields phase 0, then sets the chip to an absolute
 * local position and calls TeleportEnd before yielding phase 1.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class Teleport : ChipAnimation
    {
        public Vector3 position;

        public Teleport(ChipAnimationQueue queue, Vector3 toPosition, Duration time) :
            base(queue, time)
        {
            position = toPosition;
        }

        protected override IEnumerable DuringCoroutine()
        {
            Queue.TeleportStart();
            yield return 0;

            Queue.SetPosition(position);
            Queue.TeleportEnd();
            yield return 1;
        }
    }
}
