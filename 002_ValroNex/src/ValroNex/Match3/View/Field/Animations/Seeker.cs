/*
 * Animates one seeker flying from its start to a target. It turns toward the target over Time[0],
 * flies over Time[1], explodes, and is pooled after stage 2. The kind of seeker is chosen from the
 * chip's bonus type.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using System;

namespace ValroNex.Match3.View.Field.Animations {
    public class Seeker : FieldAnimation {
        private BaseChip chip;
        private Vector2 seekerPosition;
        private Vector2 targetPosition;

        public Seeker(FieldAnimationQueue queue, BaseChip chip, Vector2 from, Vector2 to, Duration time) : base(queue, time) {
            this.chip = chip;
            this.seekerPosition = from;
            this.targetPosition = to;
        }

        protected override IEnumerable DuringCoroutine() {
            var seeker = CreateSeeker();
            seeker.Initialize(chip, targetPosition);
            seeker.LookAt(Time[0]);
            yield return 0;
            seeker.Fly(Time[1]);
            yield return 1;
            seeker.Explode();
            yield return 2;
            Queue.PutOntoPool(seeker.GameObject);
            yield return 3;
        }

        /// <summary>
        /// Plain, horizontal and vertical chips share the plain seeker, and AOEStage2 gets the area
        /// seeker. AOEStage1, TempCrutch or any other type throws NotImplementedException when the
        /// coroutine first runs.
        /// </summary>
        private Match3.View.Field.Seeker CreateSeeker() {
            switch (chip.BonusType) {
                case ChipBonusType.None:
                case ChipBonusType.Horizontal:
                case ChipBonusType.Vertical:
                    return Queue.Seeker(seekerPosition);
                case ChipBonusType.AOEStage2:
                    return Queue.AoeSeeker(seekerPosition);
                case ChipBonusType.AOEStage1:
                case ChipBonusType.TempCrutch:
                default:
                    var message = string.Format("Seeker+{0} combination doesn't implemented yet", chip.BonusType);
                    throw new NotImplementedException(message);
            }
        }
    }
}
