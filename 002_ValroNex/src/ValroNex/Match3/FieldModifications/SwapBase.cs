/*
 * Marks both chips as moving, swaps them in the field model at once, and marks both MoveEnd when
 * the swap animation completes.
 */
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
  public class SwapBase : FieldModification
  {
    protected Point from;
    protected Point to;
    
    public SwapBase (Point from, Point to)
    {
      this.from = from;
      this.to = to;
    }

    public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanics)
    {
      field.Chips [from].State = ChipState.Move;
      field.Chips [to].State = ChipState.Move;
      // The model changes before the animation, so the field is ahead of the view while the chips
      // are in Move state.
      field.SwapChips (new ChipMove (from, to));
      viewController
        .SwapFeelWater (from, to, AddDelays)
        .OnFinish (() => {
        field.Chips [from].State = ChipState.MoveEnd;
        field.Chips [to].State = ChipState.MoveEnd;
      });
    }

    protected override string GetNotifyMessage()
    {
      return string.Format (logSettings.GetFormat("fromTo"), GetChipInfo (from), GetChipInfo (to));
    }
  }
}
