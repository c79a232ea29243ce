/*
 * Binds every board animation to the field queue type, passing the queue and durations straight to
 * the base.
 */
using ValroNex.AnimationQueue;
using UnityEngine;

namespace ValroNex.Match3.View.Field.Animations {
    public abstract class FieldAnimation : Animation<FieldAnimationQueue> {
        public FieldAnimation(FieldAnimationQueue queue, Duration time) : base(queue, time) {
        }
    }
}
