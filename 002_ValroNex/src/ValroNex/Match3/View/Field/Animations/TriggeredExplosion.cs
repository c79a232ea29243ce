/*
 * Fires a triggered explosion at a position, then waits one stage. Unlike the other constructors
 * here, this one takes position before the queue argument.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class TriggeredExplosion : FieldAnimation {
        private Vector2 position;
     
        public TriggeredExplosion(Vector2 position, FieldAnimationQueue queue, Duration time) : base(queue, time) {
            this.position = position;
        }

        protected override IEnumerable DuringCoroutine() {
            var fx = Queue.GetTriggeredExplosion(position);
            fx.Explode();
            yield return 0;
        }
    }
}
