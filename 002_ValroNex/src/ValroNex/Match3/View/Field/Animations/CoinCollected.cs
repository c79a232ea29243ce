/*
 * Hands the whole coin flight from start to end to the queue with the full duration, then waits
 * one stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class CoinCollected : FieldAnimation {
        Vector2 start;
        Vector2 end;

        public CoinCollected(FieldAnimationQueue queue, Vector2 start, Vector2 end, Duration time) : base(queue, time) {
            this.start = start;
            this.end = end;
        }

        protected override IEnumerable DuringCoroutine() {
            Queue.CollectCoin(start, end, Duration);
            yield return 0;
        }
    }
}
