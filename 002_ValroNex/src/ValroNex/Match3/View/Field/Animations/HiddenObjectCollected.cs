/*
 * Reveals a hidden object and sends it to the goal counter. After an initial stage it rotates to
 * zero over Time[1], then opens. It then moves while the queue flies it from start to end over
 * Time[3]. Stage 4 only waits before the instance is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using ValroNex.Match3.PositionMechanics.HiddenObjects;

namespace ValroNex.Match3.View.Field.Animations {
    public class HiddenObjectCollected : FieldAnimation {
        HiddenObjectSettings settings;
        Vector2 start;
        Vector2 end;
        public HiddenObjectCollected(
            FieldAnimationQueue queue,
            HiddenObjectSettings settings,
            Vector2 start,
            Vector2 end,
            Duration time
        ) : base(queue, time) {
            this.settings = settings;
            this.start = start;
            this.end = end;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.CollectHiddenObject(this.start);
            instance.Init(this.settings);
            yield return 0;
            instance.RotateToZero( Time[1] );
            yield return 1;
            instance.Open();
            yield return 2;
            instance.Move();
            // The named arguments hand the instance's own GameObject to the queue's goal movement.
            Queue.MoveAsGoal(
                instance: instance.gameObject,
                start: start,
                end: end,
                duration: Time[3] );
                            
            yield return 3;
            yield return 4;
            instance.Destroy();
        }
    }
}
