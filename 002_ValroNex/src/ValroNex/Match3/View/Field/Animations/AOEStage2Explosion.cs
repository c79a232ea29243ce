/*
 * Fires the second-stage area explosion in one step. It hands the position, color and full
 * duration to the queue and plays the same bomb removal sound as the first stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using UnityDI;
using Discord;
using ValroNex.Audio;

namespace ValroNex.Match3.View.Field.Animations {
    public class AOEStage2Explosion : FieldAnimation {
        [Dependency]
        protected AudioManager audioManager;

        public Vector2 Position { get; private set; }
        public Color Color { get; private set; }

        public AOEStage2Explosion(FieldAnimationQueue queue, Vector2 position, Color color, Duration time) : base(queue, time) {
            // Must run here so audioManager is set before During uses it.
            Core.BuildUp(this);
            this.Position = position;
            this.Color = color;
        } 

		protected override void During() {
			base.During ();
			Queue.AOEStage2Explosion(Position, Color, Duration);
			audioManager.PlaySound("bomb_remove");

		}
    }
}
