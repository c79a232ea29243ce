/*
 * Swaps two chips where one target is empty. Both chips and cells are marked as moving, the field
 * is updated and the swap reported at once, and everything is reset to MoveEnd only when the view
 * animation finishes.
 */
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
    public class EmptySwap : Swap
    {
        public EmptySwap(Point from, Point to) : base(from, to)
        {
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            field.Chips[from].State = ChipState.Move;
            field.Chips[to].State = ChipState.Move;

            field.Cells[from].StartAnimation();
            field.Cells[to].StartAnimation();

            // The field updates before the animation plays, so field.Chips already holds the new
            // positions while the view catches up; both positions are set either way.
            field.SwapChips(new ChipMove(from, to));
            GameController.NotifySwap(from, to);

            viewController.EmptySwap(from, to, AddDelays).OnFinish(() =>
            {
                field.Chips[from].State = ChipState.MoveEnd;
                field.Chips[to].State = ChipState.MoveEnd;

                field.Cells[from].EndAnimation();
                field.Cells[to].EndAnimation();
            });
        }
    }
}
