/*
 * A single stage you can edit in the inspector, with no delay before or after, so FullDuration
 * equals duration.
 */
using System;
using UnityEngine;

namespace ValroNex.AnimationQueue
{
    [Serializable]
    public class SingleDuration : DurationBase
    {
        [SerializeField]
        public float duration;

        public override float Before { get { return 0f; } }
        public override float After { get { return 0f; } }
        protected override float[] Values { get { return new[] { duration }; } }
    }
}
