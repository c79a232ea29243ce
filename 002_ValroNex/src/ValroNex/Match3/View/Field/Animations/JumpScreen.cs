/*
 * Uses the same jump-out piece view as the field jump, but plays its screen jump over Time[0],
 * then waits one stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class JumpScreen : FieldAnimation {
        BaseChip chip;
        Vector3 position;

        public JumpScreen(FieldAnimationQueue queue, BaseChip chip, Vector3 position, Duration time) : base(queue, time) {
            this.chip = chip;
            this.position = position;
        }

        protected override IEnumerable DuringCoroutine() {
            var chipView = Queue.InstantiateJumpOutChip(position);
            chipView.Init(chip, position);
            chipView.JumpScreen(Time[0]);
            yield return 0;
        }
    }
}
