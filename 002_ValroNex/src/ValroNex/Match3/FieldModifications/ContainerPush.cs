/*
 * Pushes the container in one cell and marks the cell as animating, then plays the container hit
 * on the cell's clone and ends the animation on finish.
 */
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
  public class ContainerPush : FieldModification
  {
    private Point position;

    public ContainerPush(Point position)
    {
      this.position = position;
    }

    public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanic)
    {
      field.Cells [position].PushContaier ();
      field.Cells [position].StartAnimation ();

      // Carries only the before-delay into the hit animation; the after side is zero.
      var delayBefore = new Delays(Before, 0);

      Cell clone = field.Cells [position].clone;
      viewController.CellHitContainer (position, clone, delayBefore.AddDelays)
        .OnFinish (field.Cells [position].EndAnimation);
    }
  }
}
