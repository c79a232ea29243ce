/*
 * Pairs a before and an after delay that can be handed on to a successor modification or applied
 * as bounds to a Duration.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.FieldModifications
{
	public class Delays : RuntimeDuration, ModificationParent
	{
		public Delays(float before, float after) : base(before, 0f, after)
		{
			
		}

		/// <summary>
		/// Builds a new zero-delay instance on each read.
		/// </summary>
		public static Delays Empty { get { return new Delays(0f, 0f); } }

		public virtual void BequeathDelays(FieldModification successor)
		{
			successor.AddDelayBefore(Before, 1);
			successor.AddDelayAfter(After, 1);
		}

		public virtual Duration AddDelays(Duration time)
		{
			return time.AddBounds( this );
		}
	}
}
