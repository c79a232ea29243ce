/*
 * Rejects a swap into an empty spot and leaves the field unchanged. It marks only the chip at from
 * as moving, plays a fail sound, then animates forward and back.
 */
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
    public class EmptyWrongSwap : WrongSwap
    {
        public EmptyWrongSwap(Point from, Point to) : base(from, to)
        {
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            field.Chips[from].State = ChipState.Move;
            field.Cells[to].StartAnimation();

            audioManager.PlaySound("chip_switch_fail", false, null);

            // The return trip begins only after the forward animation finishes, and the state
            // resets only after the return, so the chip stays in Move the whole time.
            viewController.EmptySwapNotFeelWater(from, to, AddDelays)
                .OnFinish(() => viewController.EmptySwap(to, from, IgnoreDelays).OnFinish(() =>
                    {
                        field.Chips[from].State = ChipState.MoveEnd;

                        field.Cells[to].EndAnimation();
                    }
                ));
        }
    }
}
