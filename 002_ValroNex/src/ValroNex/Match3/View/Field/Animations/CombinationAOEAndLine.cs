/*
 * Plays the combined area-bomb and line effect at one position as a fixed sequence: horizontal
 * area blast, horizontal line, vertical area blast, then vertical line. Each part is shown after
 * the previous stage's yield, and at the end the instance is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using Discord;

namespace ValroNex.Match3.View.Field.Animations {
    public class CombinationAOEAndLine : FieldAnimation {
        private Vector2 position;
        private BaseChip bomb;

        public CombinationAOEAndLine(FieldAnimationQueue queue, Vector2 position, BaseChip bomb, Duration time) : base(queue, time) {
            // Only an AOEStage1 bomb is accepted; any other bonus type fails this check during
            // construction.
            Check.True(bomb.BonusType == ChipBonusType.AOEStage1, "Chip must be an aoe bonus, target chip: {0}", bomb);
            this.position = position;
            this.bomb = bomb;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.CombinationAoeAndLine(position);
            instance.Initialize(bomb);
            instance.ShowHorizontalAoe();
            yield return 0;
            yield return 1;
            instance.ShowHorizontalLine();
            yield return 2;
            instance.ShowVerticalAoe();
            yield return 3;
            instance.ShowVerticalLine();
            yield return 4;
            instance.Destroy();
        }
    }
}
