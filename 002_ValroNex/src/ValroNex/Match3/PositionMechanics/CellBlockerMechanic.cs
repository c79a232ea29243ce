/*
 * Breaks stone and bush blockers on a hit cell by queuing BreakBlocker with the damage carried in
 * ProcessInfo. Through SpreadMechanic it also tries the four neighbours, unless the hit came from
 * a booster or either chip is a horizontal or vertical bonus. Subclasses pick other blockers by
 * overriding CanProcess or SelectBlocker.
 */
using System;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
    public class CellBlockerMechanic : SpreadMechanic
    {
        public CellBlockerMechanic(AddModification addModification) : base(addModification)
        {
        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            // ShouldProcess runs first because it checks HasCell. CanProcess indexes Cells without
            // that guard.
            return ShouldProcess(field, position, info) && CanProcess(field, position);
        }

        protected override ProcessType TypeToProcess
        {
            get
            {
                return ProcessType.Blocker;
            }
        }

        protected virtual bool CanProcess(Field field, Point position)
        {
            return SelectBlocker(field.Cells[position].Blocker);
        }

        /// <summary>
        /// Only Stone and Bush are accepted; every other blocker type returns false.
        /// </summary>
        protected virtual bool SelectBlocker(Blocker blocker)
        {
            switch (blocker.Type)
            {
                case BlockerType.Stone:
                case BlockerType.Bush:
                    return true;
                default:
                    return false;
            }
        }

        protected override void Process(Field activeField, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            info.CommitProcess(TypeToProcess);

            FieldModification breakModule = new BreakBlocker(position, info.BlockerDamage);
            AddModification(breakModule, activeField);
        }

        protected override bool ShouldSpread(Field field, Point position, ProcessInfo info)
        {
            var instigatorBonusType = info.InstigatorChip.BonusType;
            var combinationBonusType = info.CombinationChip.BonusType;

            // Despite the names, each flag is true when the bonus is neither horizontal nor
            // vertical. Spreading therefore needs both chips to be non-line bonuses and no
            // booster.
            bool instigatorStripe = instigatorBonusType != ChipBonusType.Horizontal && instigatorBonusType != ChipBonusType.Vertical;
            bool combinationStripe = combinationBonusType != ChipBonusType.Horizontal && combinationBonusType != ChipBonusType.Vertical;
            return !info.Booster && instigatorStripe && combinationStripe;
        }
    }
}
