/*
 * Reuses CellBlockerMechanic's break and spread rules, but accepts only SuperStone blockers whose
 * value is exactly 1.
 */
using System;

namespace ValroNex.Match3.PositionMechanics
{
    public class WeakSuperStoneMechanic : CellBlockerMechanic
    {
        public WeakSuperStoneMechanic(AddModification addModification) : base(addModification)
        {
        }
     
        protected override bool CanProcess(Field field, Point position)
        {
            Blocker blocker = field.Cells[position].Blocker;
            return blocker.Type == BlockerType.SuperStone && blocker.Value == 1;
        }
    }
}
