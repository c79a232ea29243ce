/*
 * Places a pooled explosion at a position and fires it. Once the single stage ends, the effect is
 * destroyed and returned to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class FinalCascadeExplosion : FieldAnimation {
        private Vector3 position;

        public FinalCascadeExplosion(FieldAnimationQueue queue, Vector3 position, Duration time) : base(queue, time) {
            this.position = position;
        }

        protected override IEnumerable DuringCoroutine() {
            var fx = Queue.GetFinalCascadeExplosion();
            fx.Place(position);
            fx.Explode();
            yield return 0;
            fx.Destroy();
            Queue.PutOntoPool(fx.GameObject);
        }
    }
}
