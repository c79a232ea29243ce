/*
 * Moves an extra resource from start to target in three stages (start, shake and finish). The
 * instance is given every stage duration up front and is pooled after the last stage.
 */
using System.Collections;
using System.Collections.Generic;
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public class ExtraResourceCollected : FieldAnimation {
		private Vector2 start;
		private Vector2 target;

		public ExtraResourceCollected(
				FieldAnimationQueue queue,
				Vector2 start,
				Vector2 target,
				Duration time ) : base( queue, time ) {
			this.start = start;
			this.target = target;
		}

		protected override IEnumerable DuringCoroutine() {
			var instance = Queue.CollectExtraResource();
			instance.Init( this.start, this.target, Time.Durations );
			instance.Start();
			yield return 0;
			instance.Shake();
			yield return 1;
			instance.Finish();
			yield return 2;
			Queue.PutOntoPool( instance.GameObject );
		}
	}
}
