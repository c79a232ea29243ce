/*
 * Colour bomb combination in which the line targets become bonuses of the combination's colour. A
 * plain chip gets a child bonus of a computed type plus a birth chip; an existing bonus keeps its
 * type. Each target is then set Waiting, with a timer covering its tentacle and bomb delays, and
 * explosion removal is blocked. The combination chip is marked activated before the base combo
 * handling runs. The bomb delays also grow by the chip update duration.
 */
namespace ValroNex.Match3.FieldModifications
{
  public class StartExplosionColorBombCreatesBonuses : StartExplosionColorBombNotBonus
  {
    public StartExplosionColorBombCreatesBonuses(
      Point explosionStart, ComboChip combination, Point[] lineExceptStart)
      : base(explosionStart, combination, lineExceptStart)
    {
    }

    protected override void ProcessComboPoint(PositionMechanics.PositionMechanicsBox mechanics, Field field)
    {
      field.Chips[combination.Point].BonusState = ChipBonusState.Activated;
      base.ProcessComboPoint(mechanics, field);
    }
    protected override void ProcessPositionInLine(PositionMechanics.PositionMechanicsBox mechanics, Field field, int index)
    {
      Point targetPoint = lineExceptStart [index];
      field.Chips [targetPoint].AllowRemoveByExplosion ();

      bool setBirthChip = false;
      // Captured before CreateBonus runs position processing, so the test sees the target as it
      // was.
      setBirthChip = field.Chips [targetPoint].BonusType == ChipBonusType.None;

      //Create child bonus
      CreateBonus (mechanics, field, index);

      if (setBirthChip) {
        field.Chips [targetPoint].BirthChip = new BirthChip (combination.Type, ChipBonusType.ColorBomb);
      }

      //Activate bonus
      ActivateBonus (field, index);

      //Tentacle
      viewController.LetColorBombTentacle (explosionStart, combination.Point, targetPoint, AddDelayForTentacle (index).AddDelays).OnStart (PlayTentacleSound);
    }

    private void CreateBonus(PositionMechanics.PositionMechanicsBox mechanics, Field field, int index)
    {
      Point targetPoint = lineExceptStart [index];
      // Only plain chips get a child bonus; an existing bonus keeps its own type.
      if (!field.Chips [targetPoint].IsBonus) {
        field.Chips [targetPoint].Child = new BaseChip (combination.Type, CalculateBonusType (index));
      }
      // Processed with the target delays and with info that skips chip damage for bonus targets.
      mechanics.ProcessPosition (AddDelayForTarget (index), targetPoint, field, GetPointProcessInfo (field, targetPoint));
    }
      
    private ChipBonusType CalculateBonusType(int index)
    {
      // Line bonuses alternate by index: 0, 1, 2 give Horizontal, Vertical, Horizontal. Any other
      // bonus type is copied as is.
      if (combination.BonusType == ChipBonusType.Horizontal ||
        combination.BonusType == ChipBonusType.Vertical)
        return index % 2 == 0 ? ChipBonusType.Horizontal : ChipBonusType.Vertical;
      else
        return combination.BonusType;
    }

    private void ActivateBonus(Field field, int index)
    {
      Point targetPoint = lineExceptStart [index];
      field.Chips [targetPoint].BonusState = ChipBonusState.Waiting;      
      // The timer is in ticks: the index's full colour bomb delay in seconds times ticks per
      // second. For example, 1.5 s at 60 ticks per second adds 90. It is added, so an existing
      // timer grows.
      field.Chips [targetPoint].Timer += (int)(ColorBombDelaysForIndex (index).FullDuration * durations.TicksPerSecond);
      // Pairs with AllowRemoveByExplosion at the start of ProcessPositionInLine: removal is
      // allowed during processing and blocked once the bonus is waiting.
      field.Chips [targetPoint].BlockRemoveByExplosion ();

      if (!field.Chips [targetPoint].HasBarrier) {
        viewController.AffectByColorBomb (targetPoint, AddDelayForTarget (index).AddDelays);
      }
    }
      
    protected Delays ColorBombDelaysForIndex(int index)
    {
      return new DelaysDecorator (AddDelayForTentacle(index), ColorBombDelays.Before, ColorBombDelays.After);
    }
      
    protected override Delays ColorBombDelays
    {
      get
      {
        // Wraps the inherited delays, with the chip update duration as extra before time.
        return new DelaysDecorator(base.ColorBombDelays, durations.UpdateChip.FullDuration, 0);
      }
    }

    protected override Delays ColorSplashDelay
    {
      get
      {
        // The after padding is index 0's full colour bomb delay minus the splash duration.
        return new DelaysDecorator(base.ColorSplashDelay,
        0, ColorBombDelaysForIndex(0).FullDuration - ColorSplashDuration);
      }
    }

    protected override PositionMechanics.ProcessInfo GetPointProcessInfo(Field field, Point position)
    {
      var info = PositionMechanics.ProcessInfo.NotOrdered;
      // Bonus targets skip chip processing so the bonus set up above stays; blockers and tiles are
      // processed for every target.
      if (!field.Chips [position].IsBonus) {
        info.AddProcess (PositionMechanics.ProcessType.Chip);
      }
      info.AddProcess (
        PositionMechanics.ProcessType.Blocker,
        PositionMechanics.ProcessType.Tile
      );
      info.InstigatorPoint = explosionStart;
      info.InstigatorChip = Field.Chips [explosionStart].BaseChip;
      info.CombinationChip = Field.Chips [combination.Point].BaseChip;
      info.CombinationPoint = combination.Point;

      if (field.Cells [position].HasBlocker) {
        info.BlockerDamage = field.Cells [position].Blocker.Value;
      }

      return info;
    }
  }
}
