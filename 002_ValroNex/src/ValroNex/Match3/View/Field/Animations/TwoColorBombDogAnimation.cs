/*
 * Drives the shared animal when two color bombs combine. It jumps to the explosion point, drops a
 * pooled landing puff, runs off toward the bottom of the camera view, reappears at the left edge
 * and slides back. The start position and rotation are read before the first yield. Both are
 * restored at the end, when the puff is stopped and pooled.
 */
using UnityDI;
using Discord;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using ValroNex.Match3.Animal;

namespace ValroNex.Match3.View.Field.Animations {
    public class TwoColorBombDogAnimation : FieldAnimation {
        [Dependency]
        private Reference<Match3AnimalBehaviour> animalRef;
        [Dependency]
        private Reference<Match3AnimalSettings> animalSettingsRef;
        private Vector3 explosionPoint;

        public TwoColorBombDogAnimation(
			FieldAnimationQueue queue,
			 Vector3 explosionPoint,
			 AnimationQueue.Duration time ) : base( queue, time ) {
            Core.BuildUp(this);
            this.explosionPoint = explosionPoint;
        }

        Match3AnimalSettings animalSettings { get { return animalSettingsRef.Value; } }
        Match3Animal Animal { get { return animalRef.Value; } }

		public TwoColorBombDogFX GetTwoColorBombsFX( Vector3 position ) {
            var instance = Queue.GetFromPool("twoColorBombDogFX");
            instance.transform.position = position;
            return instance.GetComponent<TwoColorBombDogFX>();
        }

        /// <summary>
        /// Runs the base start-up first, then tells the animal about the two color bombs.
        /// </summary>
        public override void Execute( System.Action finishAnimation ) {
            base.Execute( finishAnimation );
            Animal.OnTwoColorBombs();
        }

		private Vector3 GetTopRightPoint() {
			return Camera.main.ViewportToWorldPoint( Vector3.one );
        }

        private Vector3 GetBottomLeftPoint() {
			// Viewport (0,0) is the bottom-left corner of the main camera's view, returned in
			// world space.
			return Camera.main.ViewportToWorldPoint( Vector3.zero );
        }

        protected override IEnumerable DuringCoroutine() {
            return DogMovement();
        }

        IEnumerable DogMovement() {
			var go = Animal.GameObject;
			var tr = go.transform;

			Vector3 initialPosition = go.transform.position;
			Vector3 initialRotation = go.transform.rotation.eulerAngles;
			Vector3 targetPosition = this.explosionPoint;
			Vector3 bootomLeft = GetBottomLeftPoint();

            yield return 0;
			tr.position += this.animalSettings.TwoColorBombStartOffet;
			var jumpVector = Vector3.up * this.animalSettings.JumpHeight;
			var direction = this.explosionPoint - initialPosition;
			var options = this.animalSettings.GetTwoColorBombsStep( 0 );
			// The jump to the explosion point spans stages 1 and 2.
			var time = this.Time[ 1 ] + this.Time[ 2 ];

			// Two blendable moves add together. The first covers direction minus the jump height
			// over the whole time; the second adds the jump height within the first tenth. The
			// animal therefore rises early, and its total displacement is exactly direction.
			tr.DOBlendableMoveBy( direction - jumpVector, time );
			tr.DOBlendableMoveBy( jumpVector, time * 0.1f );
			tr.DORotate( options.TargetRotation, time );

            yield return 1;
            yield return 2;

			var landingPuff = GetTwoColorBombsFX( this.explosionPoint );
			landingPuff.Explode();

            yield return 3;
            yield return 4;
			
			// The exit target keeps the explosion point's x, drops to the bottom edge of the view,
			// and adds the step-0 offset.
			targetPosition.y = bootomLeft.y;
			targetPosition += options.TargetPosition;
			direction = targetPosition - this.explosionPoint;
			time = this.Time[ 5 ];

			tr.DOBlendableMoveBy( direction - jumpVector, time ).SetEase( Ease.Linear );
			tr.DOBlendableMoveBy( jumpVector, time * 0.1f );

            yield return 5;

			// The animal reappears at its start height on the left edge, with its starting
			// rotation, then slides back to initialPosition over Time[6].
			targetPosition = initialPosition; 
			targetPosition.x = bootomLeft.x;
			tr.position = targetPosition;
			tr.rotation = Quaternion.Euler( initialRotation );

			direction = initialPosition - targetPosition;
			tr.DOBlendableMoveBy( direction, Time[ 6 ] );
			
            yield return 6;

			// Forces the exact start position after the slide, before the puff is stopped and
			// pooled.
			tr.position = initialPosition;
			landingPuff.Stop();
			Queue.PutOntoPool(landingPuff.GameObject);
        }
    }
}
