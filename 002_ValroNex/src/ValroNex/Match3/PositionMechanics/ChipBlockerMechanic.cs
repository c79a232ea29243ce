/*
 * Breaks a moving box chip on a hit cell that has no blocker, as long as the chip has no barrier,
 * is in an allowed state and is removable by explosion. It spreads to the four neighbours only
 * when both chips have no bonus. Because TypeToProcess is not overridden, it is gated on
 * ProcessType.Chip.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
    public class ChipBlockerMechanic : SpreadMechanic
    {
        public ChipBlockerMechanic(AddModification addModification) : base(addModification)
        {
        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            if (!ShouldProcess(field, position, info))
                return false;

            Cell cell = field.Cells[position];
            Chip chip = field.Chips[position];
            return !cell.HasBlocker && chip.IsMovingBox && !chip.HasBarrier && chip.IsAllowState && chip.IsRemovableByExplosion;
        }

        protected override void Process(Field activeField, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            info.CommitProcess(TypeToProcess);

            FieldModification breakModule = new BreakMovingBox(position);
            AddModification(breakModule, activeField);
        }
        
        protected override bool ShouldSpread(Field field, Point position, ProcessInfo info)
        {
            var instigatorBonusType = info.InstigatorChip.BonusType;
            var combinationBonusType = info.CombinationChip.BonusType;
            // Both conditions together mean instigator and combination chip are each
            // ChipBonusType.None.
            return instigatorBonusType == ChipBonusType.None && instigatorBonusType == combinationBonusType;
        }

    }
}
