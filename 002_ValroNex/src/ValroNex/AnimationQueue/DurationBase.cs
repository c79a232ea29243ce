/*
 * Base of the duration types: subclasses supply Before, After and the stage values, and this class
 * derives the total, a copy of the stages, the full length and bounds-checked reads of each stage.
 */
using System.Linq;

namespace ValroNex.AnimationQueue
{
    // The stages of an animation: a delay before, the stage durations, a delay after.
    public abstract class DurationBase : Duration
    {
        public abstract float Before { get; }
        public abstract float After { get; }
        protected abstract float[] Values { get; }

        public float Duration
        {
            get { return Values.Sum(); }
        }

        public float[] Durations
        {
            // The array is cloned, so changing the returned array doesn't change the stored
            // stages.
            get { return (float[])Values.Clone(); }
        }

        public float FullDuration
        {
            get { return Before + Duration + After; }
        }

        /// <summary>
        /// An index out of range gives 0; for example, [3] on two stages is 0.
        /// </summary>
        public float this[int i]
        {
            get
            {
                var values = Values;
                return i >= 0 && i < values.Length ? values[i] : 0f;
            }
        }

        /// <summary>
        /// The bounds of both durations are added, and the stages are taken from this object only,
        /// not from time.
        /// </summary>
        public Duration AddBounds(Duration time)
        {
            return new RuntimeDuration(Before + time.Before, Durations, After + time.After);
        }
    }
}
