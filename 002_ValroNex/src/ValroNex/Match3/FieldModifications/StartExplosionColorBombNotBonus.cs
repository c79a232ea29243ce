/*
 * Colour bomb explosion paired with a combination chip. The combination cell is dismissed and, if
 * its chip counts for a goal, a bonus-free copy is animated to the goal. The epicentre is
 * dismissed after the last tentacle's delay. The view shows the combination and then a colour
 * splash. Each line target gets a tentacle, a bomb effect unless a barrier protects it, and
 * processing of blocker, chip and tile. Timing rests on AddDelayForTentacle: the creation duration
 * plus one tentacle step per index.
 */
namespace ValroNex.Match3.FieldModifications
{
  public class StartExplosionColorBombNotBonus : StartExplosionColorBomb
  {
    protected ComboChip combination;

    public StartExplosionColorBombNotBonus(
      Point explosionStart, ComboChip combination, Point[] lineExceptStart)
      : base(explosionStart, lineExceptStart)
    {
      this.combination = combination;
    }

    protected override void ProcessExplosionStart(PositionMechanics.PositionMechanicsBox mechanics, Field field)
    {
      ProcessComboPoint (mechanics, field);
      ProcessEpicenter (mechanics, field);
      viewController.CreateCombination (
        combination.Point, field.Chips [explosionStart].BaseChip, explosionStart, field.Chips [combination.Point].BaseChip, AddDelays);
      viewController.ColorBombSplash (explosionStart, combination.Point, ColorSplashDuration, ColorSplashDelay.AddDelays)
        .OnStart (Animal.OnColorBombActivated)
        .AfterAll (Animal.OnColorBombExploded);
    }

    protected virtual void ProcessEpicenter(PositionMechanics.PositionMechanicsBox mechanics, Field field)
    {
      field.Chips [explosionStart].State = ChipState.Dismiss;
      field.Chips [explosionStart].BonusState = ChipBonusState.Activated;
      viewController.DismissChipSilently (explosionStart, DismissDelay.AddDelays)
        .AfterAll(() => field.Chips [explosionStart].State = ChipState.DismissEnd);
    }

    protected virtual void ProcessComboPoint(PositionMechanics.PositionMechanicsBox mechanics, Field field)
    {
      var chip = field.Chips [combination.Point];

      // Moves chips are left untouched here; any other combination chip is dismissed and checked
      // against goals.
      if (!chip.IsMovesChip)
      {
        chip.State = ChipState.Dismiss;
        mechanics.ProcessPosition (this, combination.Point, field, PositionMechanics.ProcessInfo.Empty);
        var combinationChip = chip.BaseChip;
        // The goal is looked up from the chip read before the dismiss animation runs.
        var goal = goalController.CheckChipGoal(combinationChip);

        // The goal flight starts only after the dismiss finishes, and the goal is applied only
        // after the flight.
        viewController.DismissChipSilently (combination.Point, DismissDelay.AddDelays).AfterAll(() => {
          chip.State = ChipState.DismissEnd;
          if (!goal.IsDefault) {
            viewController.AnimateChipGoalCollectedBetween (
              explosionStart, combination.Point, new BaseChip(combinationChip.Type, ChipBonusType.None), goal.Spot, IgnoreDelays)
            .OnFinish(goal.Apply);
          }
        });
      }
    }

    protected override void ProcessPositionInLine(PositionMechanics.PositionMechanicsBox mechanics, Field field, int index)
    {
      Point lineInExceptStart = lineExceptStart [index];
      field.Chips [lineInExceptStart].AllowRemoveByExplosion ();
      viewController.LetColorBombTentacle (
        explosionStart, combination.Point, lineInExceptStart, AddDelayForTentacle(index).AddDelays).OnStart(PlayTentacleSound);
      
      if (!field.Chips [lineInExceptStart].HasBarrier)
        viewController.AffectByColorBomb (lineInExceptStart, AddDelayForTarget (index).AddDelays);

      // Uses ColorBombDelays rather than the per-index tentacle delay, so every target is
      // processed with the same delays.
      mechanics
        .ProcessPosition (
          ColorBombDelays, lineInExceptStart, field, GetPointProcessInfo (field, lineInExceptStart));
    }

    protected override PositionMechanics.ProcessInfo GetProcessInfo()
    {
      var info = base.GetProcessInfo();
      info.CombinationChip = Field.Chips [combination.Point].BaseChip;
      info.CombinationPoint = combination.Point;
      return info;
    }

    protected virtual PositionMechanics.ProcessInfo GetPointProcessInfo(Field field, Point position)
    {
      var info = PositionMechanics.ProcessInfo.NotOrdered;
      info.AddProcess (
        PositionMechanics.ProcessType.Blocker,
        PositionMechanics.ProcessType.Chip,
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

    protected virtual Delays DismissDelay
    {
      get
      {
        // The last target's tentacle delay sets the dismiss wait. With 4 targets, a tentacle step
        // of 0.1 and creation 0.5, that is 3 × 0.1 + 0.5 = 0.8.
        return new DelaysDecorator(this, 0, AddDelayForTentacle(lineExceptStart.Length - 1).Before);
      }
    }

    protected override Delays AddDelayForTentacle(int index)
    {
      // Element 1 of the tentacle settings is the step per index, so tentacles start one step
      // apart after the combination is created.
      return new DelaysDecorator (this, durations.ColorBombTentacle [1] * index +
      durations.CreateCombination.Duration, 0);
    }

    protected virtual Delays ColorSplashDelay
    {
      get
      {
        // The splash starts after the combination creation animation.
        return new DelaysDecorator(this, durations.CreateCombination.Duration, 0);
      }
    }

    protected virtual float ColorSplashDuration
    {
      // The splash lasts the full dismiss delay.
      get { return DismissDelay.FullDuration; }
    }

    /// <summary>
    /// The log message names both the epicentre and the combination chip.
    /// </summary>
    protected override string GetSrartPointNotify()
    {
      return GetBetweenInfo (explosionStart, combination.Point);
    }
  }
}
