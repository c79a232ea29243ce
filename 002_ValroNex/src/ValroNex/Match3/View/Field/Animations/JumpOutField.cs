/*
 * Makes a pooled copy of a piece jump off the board. The view is created and initialised at the
 * chip's position, jumps over Time[0], and is pooled after that stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class JumpOutField : FieldAnimation {
        private BaseChip chip;
        private Vector3 position;

        public JumpOutField(FieldAnimationQueue queue, BaseChip chip, Vector3 position, Duration time) : base(queue, time) {
            this.chip = chip;
            this.position = position;

        }

        protected override IEnumerable DuringCoroutine() {
            var chipView = Queue.InstantiateJumpOutChip(position);
            chipView.Init(chip, position);
            chipView.Jump(Time[0]);
            yield return 0;
            Queue.PutOntoPool(chipView.GameObject);
        }
    }
}
