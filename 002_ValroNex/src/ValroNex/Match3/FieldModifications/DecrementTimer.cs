/*
 * Lowers the timer of the chip at one position by one tick, clamped at zero, as a model change
 * only.
 */
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
  public class DecrementTimer : FieldModification
  {
    private Point position;
    private int value;

    public DecrementTimer(Point position)
    {
      this.position = position;
      this.value = 1;
    }

    public override void UpdateField (PositionMechanics.PositionMechanicsBox mechanics, Field field)
    {
      var chip = field.Chips [position];
      chip.Timer = System.Math.Max(0, chip.Timer - value);
    }
  }
}
