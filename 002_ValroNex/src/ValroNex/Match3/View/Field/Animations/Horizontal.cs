/*
 * Casts the horizontal line bonus from a position. The queue supplies the instance, which is
 * initialised from the bonus chip, cast over Time[0], and pooled when that stage ends.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class Horizontal : FieldAnimation {
        BaseChip bonus;
        Vector2 position;

        public Horizontal(FieldAnimationQueue queue, Vector2 position, BaseChip bonus, Duration time) : base(queue, time) {
            this.position = position;
            this.bonus = bonus;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.Horizontal(position);
            instance.Initialize(bonus);
            instance.Cast(Time[0]);
            yield return 0;
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
