/*
 * Merges two pieces into a combination. A pooled instance sits at their midpoint, with the two
 * chips placed and initialised. It combines them over Time[1], glows over Time[2], and is pooled
 * after the last stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class CreateCombination : FieldAnimation {
        private Vector2 leftPosition;
        private BaseChip leftChip;
        
        private Vector2 rightPosition;
        private BaseChip rightChip;

        public CreateCombination(FieldAnimationQueue queue, Vector2 left, BaseChip leftChip, Vector2 right, BaseChip rightChip, Duration time) : base(queue, time) {
            this.leftPosition = left;
            this.leftChip = leftChip;
            this.rightPosition = right;
            this.rightChip = rightChip;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.Combination();
            // For a left position of (0,0) and a right position of (1,0), the center is (0.5,0).
            var centerPosition = ( leftPosition + rightPosition ) / 2;
            instance.Place(centerPosition);
            instance.PlaceChips(leftPosition, rightPosition);
            instance.InitChips(leftChip, rightChip);
            yield return 0;
            instance.Combine(Time[1]);
            yield return 1;
            instance.Glow(Time[2]);
            yield return 2;
            Queue.PutOntoPool(instance.GameObject);
        }
    }
}
