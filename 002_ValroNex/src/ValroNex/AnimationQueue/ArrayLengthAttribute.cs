using UnityEngine;

namespace ValroNex.AnimationQueue
{
    // The number of stages an ArrayDurations field holds (read by the inspector).
    public class ArrayLengthAttribute : PropertyAttribute
    {
        public readonly int Length;

        public ArrayLengthAttribute(int length)
        {
            Length = length;
        }
    }
}
