/*
 * Only plays the view's box-with-seekers explosion at one position, passing the chip type stored
 * there. The field and the mechanics are left unchanged.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.View;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
    public class BoxWithSeekersExplosion : FieldModification
    {
        protected Point position;

        public BoxWithSeekersExplosion(Point position)
        {
            this.position = position;
        }
        
		public override void Modify(Field field, PositionMechanicsBox mechanics)
		{
            viewController.BoxWithSeekersExplosion(position, field.Chips[position].Type, AddDelays);
        }
    }
}
