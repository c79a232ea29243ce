/*
 * Dismisses ordinary chips at a point. NeedProcess requires the base check, no blocker on the cell
 * and a chip that qualifies. Process commits the process type on the shared info, builds a Dismiss
 * modification and reports the chip type to daily quests before adding the modification.
 */
using ValroNex.DailyQuests;
using ValroNex.Match3.FieldModifications;
using UnityDI;
using System;

namespace ValroNex.Match3.PositionMechanics
{
    public class SimpleChipMechanic : AbstractPositionMechanic
    {
        [Dependency] protected DailyQuestController dailyQuestController;

        public SimpleChipMechanic(AddModification addModification) : base(addModification)
        {
            Discord.Core.BuildUp(this);
        }

        protected override bool NeedProcess(Field activeField, Point position, ProcessInfo info)
        {
            return ShouldProcess(activeField, position, info) && !activeField.Cells[position].HasBlocker && AllowProcessChip(activeField, position);
        }

        static bool AllowProcessChip(Field activeField, Point position)
        {
            var property = activeField.Chips[position];

            bool isSimpleChip = false;

            switch (property.Type)
            {
                case ChipType.Orange:
                case ChipType.Pink:
                case ChipType.Blue:
                case ChipType.Green:
                case ChipType.Red:
                case ChipType.Purple:
                case ChipType.ColorBomb:
                case ChipType.Secateurs:
                case ChipType.Trigger:
                case ChipType.HorseShoe:
                    isSimpleChip = true;
                    break;
            }

            // A chip qualifies when its type is in the list above, it has no barrier, and it is in
            // an allowed state. It must also be either a removable non-bonus chip or an activated
            // bonus.
            return isSimpleChip
            && !property.HasBarrier
            && property.IsAllowState
            && ((property.IsRemovableByExplosion && !property.IsBonus) 
            || property.IsBonusActivated)
            ;
        }

        protected override void Process(Field activeField,
            Point position,
            ProcessInfo info,
            int? chipsRemoved = null)
        {
            // Committed before the Dismiss is built, and the same info instance is passed to it.
            info.CommitProcess(TypeToProcess);

            var colorChip = activeField.Chips[position].BaseChip;
            var dismissModification = new Dismiss(position, colorChip, info);
            this.dailyQuestController.NotifyEventHappened(DailyQuestEvent.ChipMatched, colorChip.Type);

            AddModification(dismissModification, activeField);
        }
    }
}
