/*
 * A duration with fixed values built in code, used where timings are combined at runtime, as in
 * AddBounds and AddExplosionTime.
 */
namespace ValroNex.AnimationQueue
{
    public class RuntimeDuration : DurationBase
    {
        private readonly float before;
        private readonly float[] durations;
        private readonly float after;

        /// <summary>
        /// One stage with no delays: RuntimeDuration(0.5f) has a FullDuration of 0.5.
        /// </summary>
        public RuntimeDuration(float duration) : this(0f, duration, 0f)
        {
        }

        public RuntimeDuration(float before, float duration, float after) : this(before, new[] { duration }, after)
        {
        }

        /// <summary>
        /// Stores the reference to the array it is given, and Values returns that array directly.
        /// </summary>
        public RuntimeDuration(float before, float[] durations, float after)
        {
            this.before = before;
            this.durations = durations;
            this.after = after;
        }

        public override float Before { get { return before; } }
        public override float After { get { return after; } }
        protected override float[] Values { get { return durations; } }
    }
}
