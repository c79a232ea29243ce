/*
 * Animate only tells the animal about the drop-off, passing this modification's Before delay.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
	public class FinalCascadeDropOff : FieldModification
	{
		public FinalCascadeDropOff() : base()
		{

		}

		public override void Animate (ViewController view)
		{
			Animal.OnFinalCascadeDropOff(Before);
		}
	}
}
