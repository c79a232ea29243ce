/*
 * Performs an ordinary swap: it reports the move to GameController first, then passes the field
 * work to the base swap logic.
 */
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
    public class Swap : SwapBase
    {
        public Swap(Point from, Point to) : base(from, to)
        {
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            GameController.NotifySwap(from, to);

            base.Modify(field, mechanics);
        }
    }
}
