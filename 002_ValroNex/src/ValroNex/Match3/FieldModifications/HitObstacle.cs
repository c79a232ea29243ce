/*
 * Damages an obstacle by one hit when the field updates, then animates that hit through the view,
 * delayed by this modification's own delays.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;
using UnityDI;

namespace ValroNex.Match3.FieldModifications
{
	public class HitObstacle : FieldModification
	{
		Obstacle obstacle;
		public HitObstacle(Obstacle obs) : base()
		{
			obstacle = obs;
		}

		public override void UpdateField(PositionMechanicsBox mechanic, Field field)
		{
			obstacle.Hit(1);
		}

		public override void Animate (ViewController view)
		{
			view.HitObstacle(obstacle, AddDelays);
		}
	}
}
