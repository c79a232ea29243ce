/*
 * Sends a piece of the given type from start to finish, moving over Time[0]. It glows during the
 * next stage and is pooled afterward.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class CollectMovesChip : FieldAnimation {
        Vector2 start;
        Vector2 finish;
        ChipType type;

        public CollectMovesChip(FieldAnimationQueue queue, Vector2 start, Vector2 finish, ChipType type, Duration time) : base(queue, time) {
            this.start = start;
            this.finish = finish;
            this.type = type;
        }

        protected override IEnumerable DuringCoroutine() {
            // The queue starts the move itself; this class only triggers the glow and pools the
            // result.
            var instance = Queue.CollectMovesChip(type, start, finish, Time[0]);
            yield return 0;
            instance.Glow();
            yield return 1;
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
