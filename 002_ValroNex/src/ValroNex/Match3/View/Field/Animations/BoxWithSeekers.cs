/*
 * Casts a box-of-seekers effect at a board position. The queue places the instance, which is
 * initialised from the bonus chip, cast over the first stage's duration, and pooled when that
 * stage ends.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class BoxWithSeekers : FieldAnimation {
        BaseChip bonus;
        Vector2 position;

        public BoxWithSeekers(FieldAnimationQueue queue, Vector2 position, BaseChip bonus, Duration time) : base(queue, time) {
            this.position = position;
            this.bonus = bonus;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.BoxWithSeekers(position);
            instance.Initialize(bonus);
            instance.Cast(Time[0]);
            yield return 0;
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
