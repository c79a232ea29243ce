/*
 * Shows two color bombs merging. A pooled prefab sits midway between the two points and places its
 * sprites on them. The sprites combine, then the particles switch from combination to explosion
 * before the instance is pooled.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    class CombinationColorBombAndColorBomb : FieldAnimation {
		private Vector2 prefabPosition;
        private Vector2 explosionPoint;
        private Vector2 combinationPoint;

        public CombinationColorBombAndColorBomb(
            FieldAnimationQueue queue,
            Vector2 explosionPoint,
            Vector2 combinationPoint,
            Duration time
        ) : base(queue, time) {
            this.explosionPoint = explosionPoint;
            this.combinationPoint = combinationPoint;
			// This is the midpoint of the two points; for an explosion point of (0,0) and a
			// combination point of (2,4), it gives (1,2).
			this.prefabPosition = this.explosionPoint +
				( this.combinationPoint - this.explosionPoint ) * 0.5f;
        }

        protected override IEnumerable DuringCoroutine() {
            var instance = Queue.
				CombinationColorBombAndColorBomb( this.prefabPosition );
			instance.PlaceSprites( this.explosionPoint, combinationPoint );
            yield return 0;
            // Combine takes Time[1]; stage 2 adds no calls and only waits.
            instance.Combine( Time[1] );
            yield return 1;
            yield return 2;
            instance.PlayCombinationParticles();
            yield return 3;
            // The sprites are hidden as the combination particles stop and the explosion particles
            // start.
            instance.Hide();
            instance.StopCombinationParticles();
            instance.PlayExplosionParticles();
            yield return 4;
            instance.StopExplosionParticles();
            yield return 5;
            Queue.PutOntoPool( instance.GameObject );
        }
    }
}
