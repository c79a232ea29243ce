/*
 * Only plays a negative reaction animation at one point, using this modification's delays. The
 * field is left unchanged.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications {
	public class NegativeReaction : FieldModification
	{
		private Point point;
		
		public NegativeReaction(Point point)
		{
			this.point = point;
		}

		public override void Animate(ViewController view)
		{
			view.NegativeReaction(point, AddDelays);
		}
	}
}
