/*
 * Runs one pooled coin trail between two points. The trail launches with the first stage's
 * duration, stops blinking when the next stage begins, and is destroyed and pooled after the last
 * stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.View.Field.Animations {
    public class CoinTrail : FieldAnimation {
        private Vector3 from; 
        private Vector3 to;

        public CoinTrail(FieldAnimationQueue queue, Vector3 from, Vector3 to, Duration time) : base(queue, time) {
            this.from = from;
            this.to = to;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.GetCoinTrail();
            instance.Init(from, to);
            // Launch receives only Time[0]; the yields drive the later stages.
            instance.Launch(Time[0]);
            yield return 0;
            instance.StopBlink();
            yield return 1;
            instance.Destroy();
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
