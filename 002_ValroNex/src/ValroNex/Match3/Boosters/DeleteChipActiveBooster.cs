/*
 * Removes whatever sits on one cell. Process checks the target, and when allowed it sends an
 * ApplyBoosterDeleteChip modification, charges the booster and notifies the UI; it returns whether
 * that happened.
 */
using System.Collections.Generic;
using UnityDI;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.Boosters
{
    public class DeleteChipActiveBooster : ActiveBooster
    {
        protected Queue<FieldModification> modQueue = new Queue<FieldModification>();

        public DeleteChipActiveBooster(BoosterController controller) : base(controller)
        {

        }

        public bool Process(Point position, Field field)
        {
            if (field.Contains(position))
            {
                var cell = field.Cells[position];
                var chip = field.Chips[position];

                // True when the cell holds a blocker, a tile or a chip, is not a hole, has no
                // container, and its chip is not a drop item. For example, an empty non-hole cell
                // with no tile gives false.
                bool isCellEmpty = ( cell.HasBlocker || cell.HasTile || chip.Type != ChipType.None ) && cell.IsFieldish 
                    && !cell.HasContainer && !chip.IsDropItem;

                bool needApply = isCellEmpty && chip.IsBoosterActivateAllowed;
                if (needApply)
                {
                    ApplyBooster(field, position);
                }

                return needApply;
            }

            return false;
        }

        void ApplyBooster(Field field, Point position)
        {
            UpdateBooster(field, position);
        }

        void UpdateBooster(Field field, Point position)
        {
            var deleteChip = new ApplyBoosterDeleteChip(position);
            modifications.Modify(deleteChip, field);

            UseBooster(Info.BoosterType.DeleteChip);

            uiController.Value.ApplyBooster();
        }
    }
}
