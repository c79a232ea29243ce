/*
 * Casts the vertical line bonus at a position. The queue creates the instance, which takes the
 * bonus chip, casts over Time[0], and goes back to the pool after that one stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class Vertical : FieldAnimation {
        BaseChip bonus;
        Vector2 position;

        public Vertical(FieldAnimationQueue queue, Vector2 position, BaseChip bonus, Duration time) : base(queue, time) {
            this.position = position;
            this.bonus = bonus;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.Vertical(position);
            instance.Initialize(bonus);
            instance.Cast(Time[0]);
            yield return 0;
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
