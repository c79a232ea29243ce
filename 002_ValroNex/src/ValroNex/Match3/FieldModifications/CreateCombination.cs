/*
 * Runs the base swap modification between two distinct positions, then links them as a
 * combination. The chip at to becomes the combination cell if it is a bonus; otherwise the roles
 * flip to from. That cell waits with a ComboChip holding the other chip's type, bonus type and
 * position, and the other chip is marked activated.
 */
using UnityEngine;
using Discord;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
  public class CreateCombination : Swap
  {
    public CreateCombination(Point from, Point to)
      :base(from, to)
    {
      Check.False (from == to, "Can not create self-combination at position {0}", from);
    }

    public override void Modify(Field field, PositionMechanicsBox mechanics)
    {
      // Both cells must be free of a pending combination before anything changes.
      Check.IsNull(field.Chips[from].ComboChip, "Combination at position {0} is already exist.", from);
      Check.IsNull(field.Chips[to].ComboChip, "Combination at position {0} is already exist.", to);

      base.Modify (field, mechanics);

      // Read after base.Modify, so the IsBonus test sees the chips as the base step left them.
      Point cPoint = to;
      Point sPoint = from;
      if (!field.Chips [cPoint].IsBonus) {
        cPoint = from;
        sPoint = to;
      }

      field.Chips [sPoint].BonusState = ChipBonusState.Activated;
      field.Chips [cPoint].BonusState = ChipBonusState.Waiting;
      field.Chips [cPoint].ComboChip = new ComboChip (
        field.Chips [sPoint].Type, field.Chips [sPoint].BonusType, sPoint);
    }            
  }
}
