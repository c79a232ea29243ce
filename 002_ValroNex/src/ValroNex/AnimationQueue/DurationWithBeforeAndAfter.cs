/*
 * A duration you can edit in the inspector, with one stage and a delay on each side. Values builds
 * a new one-element array from duration on every read.
 */
using System;
using UnityEngine;

namespace ValroNex.AnimationQueue
{
    [Serializable]
    public class DurationWithBeforeAndAfter : DurationBase
    {
        [SerializeField]
        public float before;
        [SerializeField]
        public float duration;
        [SerializeField]
        public float after;

        public override float Before { get { return before; } }
        public override float After { get { return after; } }
        protected override float[] Values { get { return new[] { duration }; } }
    }
}
