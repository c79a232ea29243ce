/*
 * A duration you can edit in the inspector, with any number of stages: the serialized before,
 * durations and after fields back Before, Values and After.
 */
using System;
using UnityEngine;

namespace ValroNex.AnimationQueue
{
    [Serializable]
    public class ArrayDurations : DurationBase
    {
        [SerializeField]
        public float before;
        [SerializeField]
        public float[] durations = new float[0];
        [SerializeField]
        public float after;

        public override float Before { get { return before; } }
        public override float After { get { return after; } }
        protected override float[] Values { get { return durations; } }
    }
}
