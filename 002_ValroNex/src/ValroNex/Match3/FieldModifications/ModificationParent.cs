/*
 * A parent's delays before and after, handing delays to a successor, and adding its delays to a
 * Duration.
 */
using ValroNex.AnimationQueue;

namespace ValroNex.Match3.FieldModifications
{
	public interface ModificationParent
	{
		float Before { get; }
		float After { get; }
		void BequeathDelays(FieldModification successor);
		Duration AddDelays(Duration time);
	}
}
