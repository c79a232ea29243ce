/*
 * Hands the whole delete-chip booster effect to the queue in one call, with the target position
 * and this animation's full duration. No stages are run here.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using UnityDI;
using Discord;

namespace ValroNex.Match3.View.Field.Animations {
    public class DeleteChipBooster : FieldAnimation {
        Vector2 position;

        public DeleteChipBooster(FieldAnimationQueue queue, Vector2 position, Duration time) : base(queue, time) {
            this.position = position;
        } 

		protected override void During() {
			base.During ();

            Queue.DeleteChipBooster(position, Duration);
		}
    }
}
