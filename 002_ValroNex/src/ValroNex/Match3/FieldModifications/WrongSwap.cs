/*
 * Plays a rejected swap. Both chips are marked moving, the failure sound plays, and the swap
 * animates out and back without touching the model. Both are marked MoveEnd after the return.
 */
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
  public class WrongSwap : FieldModification
  {
    protected Point from;
    protected Point to;

    public WrongSwap (Point from, Point to)
    {
      this.from = from;
      this.to = to;
    }

    public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanics)
    {
      field.Chips [from].State = ChipState.Move;
      field.Chips [to].State = ChipState.Move;
      audioManager.PlaySound ("chip_switch_fail", false);
      viewController
        .SwapNotFeelWater (from, to, AddDelays)
        .OnFinish (() => viewController.SwapFeelWater (from, to, IgnoreDelays).OnFinish(() => {
          field.Chips [from].State = ChipState.MoveEnd;
          field.Chips [to].State = ChipState.MoveEnd;
      }));
    }
  }
}
