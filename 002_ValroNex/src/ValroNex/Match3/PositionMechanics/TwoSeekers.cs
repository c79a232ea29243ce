/*
 * Fires seeker shots for a combination of two seeker bonuses. The activated chip at the position
 * may fire at up to two targets of its own chip type, and its combo partner fires at one target of
 * its type. Every chosen point is appended to one list, and that list is handed to each
 * FindPossibleTarget call. A result of Point.Default means no target was found. In that case the
 * bonus that found nothing is removed through RemoveActivatedBonus instead of firing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValroNex.Match3.PositionMechanics
{
    public class TwoSeekers : Seeker
    {
        private const int targetsCount = 3;

        public TwoSeekers(AddModification AddModification) : base(AddModification)
        {

        }

        public override void Explosion(Field activeField, Point position)
        {
            ComboChip comboChip = activeField.Chips[position].ComboChip;
            List<Point> targets = new List<Point>();

            // Both source cells go into the list before any search, so even the first
            // FindPossibleTarget call receives them.
            targets.Add(position);
            targets.Add(comboChip.Point);

            // Explosion from bonus chip
            ChipType type = activeField.Chips[position].Type;
            Point target = FindPossibleTarget(activeField, type, targets.ToArray());
            if (target != Point.Default)
            {
                targets.Add(target);
                Fire(activeField, position, target);

                // The second shot from the activated chip is only tried after the first one found
                // a target. If the first search fails, the chip gets no shots at all.
                target = FindPossibleTarget(activeField, type, targets.ToArray());
                if (target != Point.Default)
                {
                    targets.Add(target);
                    Fire(activeField, position, target);
                }
            }
            else
            {
                RemoveActivatedBonus(activeField, position);
            }

            // Explosion from combination chip
            type = comboChip.Type;
            target = FindPossibleTarget(activeField, type, targets.ToArray());
            if (target != Point.Default)
            {
                targets.Add(target);
                Fire(activeField, comboChip.Point, target);
            }
            else
            {
                RemoveActivatedBonus(activeField, comboChip.Point);
            }
        }
    }
}
