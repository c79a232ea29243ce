/*
 * Plays one goal piece flying to its counter. The queue builds the effect from the chip, both
 * points and the full duration. The effect plays and is pooled after the single stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class GoalChipCollected : FieldAnimation {
        private BaseChip chip; 
        private Vector2 start;
        private Vector2 end;
        public GoalChipCollected(FieldAnimationQueue queue, BaseChip chip, Vector2 start, Vector2 end, Duration time) : base(queue, time) {
            this.chip = chip;
            this.start = start;
            this.end = end;
        }
        protected override IEnumerable DuringCoroutine() {
            var goalChip = Queue.CollectChipGoal(chip, start,
                                                 end, Duration);
            goalChip.Play();
            yield return 0;
            Queue.PutOntoPool(goalChip.GameObject);
        }
    }
}
