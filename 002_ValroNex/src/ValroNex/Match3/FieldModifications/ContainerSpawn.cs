/*
 * Spawns a chip from a container into a target cell. The model cell gets a fresh chip in Create
 * state straight away. The view then slides the chip over, creates a view chip if the cell was
 * empty, and updates it. Only after that update is the cell marked CreateEnd.
 */
using System.Linq;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
  public class ContainerSpawn : FieldModification
  {
    private BaseChip chip;
    private Point from;
    private Point to;

    public ContainerSpawn(BaseChip chip, Point from, Point to)
    {
      this.chip = chip;
      this.from = from;
      this.to = to;
    }

    public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanic)
    {
      // Read before the cell is overwritten below; it decides whether the view needs a new chip
      // once the move ends.
      var isEmpty = field.Chips [to].Type == ChipType.None;

      var validBonusTypes = ChipTypeExtension.GetBonusTypes (chip.Type);
      // A bonus type the chip's colour type does not allow is replaced by the first allowed one.
      if (!validBonusTypes.Contains(chip.BonusType)) {
        chip.BonusType = validBonusTypes[0];
      }
      field.Chips[to] = new Chip(chip.Type, chip.BonusType, ChipState.Stop, ChipBonusState.Inactive);
      field.Chips [to].State = ChipState.Create;
      viewController.MoveChip (chip, from, to, AddDelays)
        .OnFinish (() => {
          if(isEmpty) {
              viewController.CreateChip(to, chip);
          }
          // IgnoreDelays, because this chain starts after the move has already used this
          // modification's delays.
          viewController.UpdateChip (to, chip, IgnoreDelays)
            .OnFinish (() => this.Field.Chips [to].State = ChipState.CreateEnd);
        });

    }
  }
}
