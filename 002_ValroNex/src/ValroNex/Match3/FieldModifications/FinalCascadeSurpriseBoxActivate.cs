/*
 * Activates a surprise box: UpdateField sets the stored blocker's value to 1, then has the
 * mechanics process the stored point with empty process info.
 */
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Wishes;
using UnityDI;

namespace ValroNex.Match3.FieldModifications
{
    public class FinalCascadeSurpriseBoxActivate : FieldModification
    {
		Blocker blocker;
		Point point;

		public FinalCascadeSurpriseBoxActivate(Blocker blocker, Point point) 
		{
			this.blocker = blocker;
			this.point = point;
		}

		public override void UpdateField(PositionMechanicsBox mechanic, Field field)
		{
			blocker.Value = 1;
			mechanic.ProcessPosition(this, point, field, ProcessInfo.Empty, null);
		}
    }
}
