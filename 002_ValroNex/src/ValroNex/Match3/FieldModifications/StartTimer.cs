/*
 * Arms a bonus to fire later. The chip must be an inactive bonus with no timer. Its timer is set
 * in ticks, counting this modification's own before-delay. It is set Waiting and blocked from
 * removal by explosions.
 */
using Discord;

namespace ValroNex.Match3.FieldModifications
{
  public class StartTimer : FieldModification
  {
    private Point position;
    private float valueSeconds;

    public StartTimer(Point position, float valueSeconds)
    {
      this.position = position;
      this.valueSeconds = valueSeconds;
    }

    public override void UpdateField (PositionMechanics.PositionMechanicsBox mechanics, Field field)
    {
      var chip = field.Chips [position];
      Check.True (chip.Timer == 0, "Start Timer:  chip at position {0} already has timer with value {1}", position, chip.Timer);
      Check.True (chip.BonusState == ChipBonusState.Inactive, "Start Timer: chip at position {0} bonus state is {1}", position, chip.BonusState);
      Check.True (chip.IsBonus, "Start Timer: chip at position {0} is not a bonus", position);
      // With Before 0.5 s, valueSeconds 1 and 30 ticks per second, this gives (0.5 + 1) × 30 = 45
      // ticks; the cast truncates any fraction.
      chip.Timer = (int)((Before + valueSeconds) * durations.TicksPerSecond);
      chip.BonusState = ChipBonusState.Waiting;
      chip.BlockRemoveByExplosion ();
    }
  }
}
