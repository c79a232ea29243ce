/*
 * Flies a drop item from start to end in three stages: it starts moving, explodes, then finishes
 * the move and is pooled. The instance receives every stage duration up front through Init.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class DropItemCollected : FieldAnimation {
        Vector2 start;
        Vector2 end;

        public DropItemCollected(FieldAnimationQueue queue, Vector2 start, Vector2 end, Duration time) : base(queue, time) {
            this.start = start;
            this.end = end;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.CollectDropItem();           
            instance.Init(start, end, Time.Durations);
            instance.StartMove();            
            yield return 0;
            instance.Explode();
            yield return 1;
            instance.FinishMove();
            yield return 2;
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
