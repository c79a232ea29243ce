/*
 * Plays the hit reaction on an existing obstacle view and waits one stage. Nothing is taken from
 * or returned to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class HitObstacle : FieldAnimation {
        private ObstacleView obstacle;

        public HitObstacle(FieldAnimationQueue queue, ObstacleView obstacle, Duration time) : base(queue, time) {
            this.obstacle = obstacle;
        }

        protected override IEnumerable DuringCoroutine() {
            obstacle.Hit();
            yield return 0;
        }
    }
}
