/*
 * Reacts to hits on boards that have hidden pictures. It gathers every picture whose box contains
 * the hit cell. For each one not yet flagged as collected, it checks the picture's whole box on
 * the board. If no playable cell there still holds a blocker or a tile, it queues
 * CollectHiddenObject at the picture's top-left corner. The static box check also backs
 * HiddenObject.IsCollected.
 */
using ValroNex.Match3.FieldModifications;
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValroNex.Match3.PositionMechanics
{
    public class HiddenObjectsMechanic : AbstractPositionMechanic
    {
        public HiddenObjectsMechanic(AddModification addModification) : base(addModification)
        {
        }
        
        protected override bool NeedProcess(Field activeField, Point position, ProcessInfo info)
        {
            // HasCell guards positions off the board, including neighbours passed in by spreading
            // mechanics.
            return activeField.HasHiddenObjects && activeField.HasCell(position);
        }

        protected override void Process(Field field, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            List<HiddenObject> hiddenObjects = new List<HiddenObject>();
            foreach(HiddenObject hiddenObject in field.HiddenObjects)
            {
                HiddenObjectSettings settings = hiddenObject.Settings;
                if (settings.Contains(position))
                {
                    hiddenObjects.Add(hiddenObject);
                }
            }
            if (hiddenObjects.Count > 0)
            {
                foreach(HiddenObject hiddenObject in hiddenObjects)
                {
                    // Collect is never called here. This check therefore depends on the flag being
                    // set by whoever applies the modification, or a picture could be queued again
                    // on a later hit.
                    if (!hiddenObject.Collected)
                    {
                        bool collected = IsHiddenObjectCollected(field, hiddenObject);
                        if (collected)
                        {
                            CollectHiddenObject module = new CollectHiddenObject(hiddenObject.Settings, hiddenObject.Settings.LeftTopAngle);
                            AddModification(module, field);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false if either corner equals Point.Default. Otherwise it scans the inclusive
        /// box between the corners. For example, corners (2,1) and (5,2) visit 4 × 2 = 8 cells.
        /// Cells that are not IsFieldish are skipped and never block collection.
        /// </summary>
        public static bool IsHiddenObjectCollected(Field field, HiddenObject hiddenObject)
        {
            Point min;
            var set = hiddenObject.Settings;
            min = set.LeftTopAngle;
            Point max = hiddenObject.Settings.RightBottomAngle;

            Point defaultPoint = Point.Default;
            if (min != defaultPoint && max != defaultPoint)
            {
                int minX = Math.Min(min.x, max.x);
                int maxX = Math.Max(min.x, max.x);
                int minY = Math.Min(min.y, max.y);
                int maxY = Math.Max(min.y, max.y);

                for (int col = minX; col < maxX + 1; col++)
                {
                    for (int row = minY; row < maxY + 1; row++)
                    {
                        Cell cell = field.Cells[col, row];
                        if (cell.IsFieldish)
                        {
                            // A single remaining blocker or tile anywhere in the box stops the
                            // scan with false.
                            if (cell.HasBlocker || cell.HasTile)
                                return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the base parent.BequeathDelays call. The modification instead gets
        /// AddDelayBefore with argument 1 for both the parent's Before and its After.
        /// </summary>
        protected override void BequeathDelaysFromParent(FieldModification modification, ModificationParent parent)
        {
            modification.AddDelayBefore(parent.Before, 1);
            modification.AddDelayBefore(parent.After, 1);
        }
    }
}
