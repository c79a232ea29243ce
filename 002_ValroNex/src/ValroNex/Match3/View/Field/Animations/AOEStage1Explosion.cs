/*
 * Fires the first-stage area explosion in one step. The queue receives the position, color and
 * full duration, and the injected audio manager plays the bomb removal sound at the same moment.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;
using UnityDI;
using Discord;
using ValroNex.Audio;

namespace ValroNex.Match3.View.Field.Animations {
    public class AOEStage1Explosion : FieldAnimation {
        [Dependency]
        protected AudioManager audioManager;

        public Vector2 Position { get; private set; }
        public Color Color { get; private set; }

        public AOEStage1Explosion(FieldAnimationQueue queue, Vector2 position, Color color, Duration time) : base(queue, time) {
            // Fills audioManager, which During relies on.
            Core.BuildUp(this);
            this.Position = position;
            this.Color = color;
        } 

		protected override void During() {
			base.During ();
			Queue.AOEStage1Explosion(Position, Color, Duration);
			audioManager.PlaySound("bomb_remove");

		}
    }
}
