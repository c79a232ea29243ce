/*
 * Plays a color bomb splash at a position for one stage, then stops it. The splash goes back to
 * the pool only once its stop callback fires.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class ColorBombSplash : FieldAnimation {
        private Vector2 position;

        public ColorBombSplash(FieldAnimationQueue queue, Vector2 position, Duration time) : base(queue, time) {
            this.position = position;
        }

        protected override IEnumerable DuringCoroutine() {
            var splash = Queue.ColorBombSplash(position);
            splash.Play(0);
            yield return 0;
            splash.Stop(() => Queue.PutOntoPool(splash.GameObject));
        }
    }
}
