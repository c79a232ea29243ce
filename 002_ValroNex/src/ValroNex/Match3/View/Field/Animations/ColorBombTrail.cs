/*
 * Draws a tentacle from a color bomb to a target. Nothing appears during stage 0. The tentacle
 * reaches out over stages 1 and 2, holds through stage 3, pulls back in stage 4 and is then
 * pooled.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class ColorBombTrail : FieldAnimation {
        public Vector2 start;
        public Vector2 end;

        public ColorBombTrail(FieldAnimationQueue queue, Vector2 start, Vector2 end, Duration time) : base(queue, time) {
            this.start = start;
            this.end = end;
        }

        protected override IEnumerable DuringCoroutine() {
            yield return 0;
            var tentacle = Queue.ColorBombTrail(start);
            tentacle.Initialize(end);
            // The outward move lasts Time[1] + Time[2], spanning both of the yields below.
            tentacle.There(Time[1] + Time[2]);
            yield return 1;
            yield return 2;
            yield return 3;
            tentacle.BackAgain(Time[4]);
            yield return 4;
            Queue.PutOntoPool(tentacle.GameObject);
            yield return 5;
        }
    }
}
