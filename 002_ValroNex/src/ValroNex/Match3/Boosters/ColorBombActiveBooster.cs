/*
 * Places a color bomb on a chosen cell. Process checks the cell, and only when that is allowed
 * does it send a ColorBombBoosterApplied modification, charge the booster through the controller
 * and notify the UI; it returns whether the booster was applied.
 */
using UnityDI;
using Discord;

namespace ValroNex.Match3.Boosters
{
  public class ColorBombActiveBooster : ActiveBooster
  {
    [Dependency]
    protected Reference<GameState> gameStateReference;

    /// <summary>
    /// A single chip instance, reused by every application of this booster.
    /// </summary>
    protected BaseChip chip = new BaseChip(ChipType.ColorBomb, ChipBonusType.ColorBomb);

    public ColorBombActiveBooster(BoosterController controller) : base(controller)
    {
    }

    protected GameState GameState
    {
      get
      {
        return gameStateReference.Value;
      }
    }

    public bool Process(Point position, Field field)
    {
      bool isApplied = IsApplyingAllowed(field, position);
      if (isApplied)
      {
        ApplyBooster(field, position);
      }
      return isApplied;
    }

    bool IsApplyingAllowed(Field field, Point position)
    {
      if (field.Contains(position))
      {
        var cell = field.Cells[position];
        var chip = field.Chips[position];

        // Allowed only on a non-hole cell with no container whose blocker and barrier values are
        // at most 1. The chip must permit boosters and must be neither a color bomb nor a drop
        // item.
        return cell.IsFieldish && !cell.HasContainer
          && cell.Blocker.Value <= 1
          && chip.IsBoosterActivateAllowed
          && !chip.IsColorBomb
          && !chip.IsDropItem
          && chip.Barrier.Value <= 1;
      }

      return false;
    }

    void ApplyBooster(Field field, Point position)
    {
      UpdateBooster(field, position);
    }

    void UpdateBooster(Field field, Point position)
    {
        var applyBomb = new FieldModifications.ColorBombBoosterApplied(position, chip);
        modifications.Modify(applyBomb, field);

        UseBooster(Info.BoosterType.ColorBomb);

        uiController.Value.ApplyBooster();
    }
  }
}
