/*
 * Decides what a surprise box yields and where. GetAciton hands out each configured action at most
 * once, at random, and otherwise picks a bonus kind by weight. GetRandomPoint and GetDropItemPoint
 * choose a target cell from the configured points, preferring cells with plain chips whose type
 * differs from the goal's. HasExtraGoals reports whether goal-type actions are still undelivered,
 * so its answer changes as GetAciton consumes actions.
 */
using System.Collections.Generic;
using ValroNex.Match3.Settings;
using UnityDI;
using Discord;
using ValroNex.Match3.View.UI;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using System;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3
{
    public class SurpriseBoxHandler
    {
        [Dependency]
        Reference<GameState> gameStateRef;

        List<SurpriseBoxAction> actions;

        Point[] dropItemPoints;
        Point[] randomPoints;
        SurpriseBoxBonusPossibility[] bonusPossibilities;

        public SurpriseBoxHandler(SurpriseBoxSettings settings)
        {
            Discord.Core.BuildUp(this);

            // Works on copies of the settings lists, so removing actions here leaves the settings
            // object unchanged.
            dropItemPoints = settings.dropItemPoints.ToArray();
            randomPoints = settings.randomPoints.ToArray();
            bonusPossibilities = settings.bonusPossibilities.ToArray();

            actions = new List<SurpriseBoxAction>(settings.actions);
        }

        GameState GameState
        {
            get
            {
                return gameStateRef.Value;
            }
        }

        /// <summary>
        /// Генерирует случайное действие на основе списка действий
        /// </summary>
        public SurpriseBoxAction GetAciton(Field field, Point point)
        {
            var surpriceBoxes = GetSurpriceBoxes(field);
            int count = actions.Count;
            
            bool returnAction = count > 0;

            // When there are more surprise boxes on the field than actions left, an action is
            // given only half the time. With as many boxes as actions or fewer, an action is
            // always given while any remain.
            if (returnAction && surpriceBoxes.Count > count)
            {
                returnAction = UnityEngine.Random.Range(0, 2) == 0;
            }

            if (returnAction)
            {
                int random = UnityEngine.Random.Range(0, count);
                var result = actions[random];
                // Removed after selection, so the same action is never handed out twice.
                actions.RemoveAt(random);

                return result;
            }
            else
            {
                int count2 = bonusPossibilities.Length;
                int maxPossibility = 0;
                int i;

                for (i = 0; i < count2; i++)
                {
                    maxPossibility += bonusPossibilities[i].possibility;
                }

                // Weighted pick: a roll below the total is walked through the weights, subtracting
                // each weight it reaches or exceeds. With the defaults the total is 135; a roll of
                // 80 goes 80, 45, 10, and 10 < 35 picks index 2, Vertical.
                int random = UnityEngine.Random.Range(0, maxPossibility);
                int index = -1;

                for (i = 0; i < count2; i++)
                {
                    int possibility = bonusPossibilities[i].possibility;
                    if (random < possibility)
                    {
                        index = i;
                        break;
                    }

                    random -= possibility;
                }

                var result = new SurpriseBoxAction();
                // The bonus result uses action type None and carries the picked bonus kind.
                result.type = SurpriseBoxActionType.None;
                result.chipBonusType = bonusPossibilities[index].type;

                return result;
            }
        }

        public Point GetRandomPoint(Field field)
        {
            return SelectPoint(field, randomPoints);
        }

        public Point GetDropItemPoint(Field field)
        {
            return SelectPoint(field, dropItemPoints);
        }

        Point SelectPoint(Field field, Point[] pointArray)
        {
            var bonusSuitableIndexes = new List<int>();
            var targetSuitableIndexes = new List<int>();
            var chipSuitableIndexes = new List<int>();
            var allSuitableIndexes = new List<int>();

            // The goal's chip type, used below to rank candidates.
            var type = GameState.SimpleGoal.ChipType; 

            for (int i = 0; i < pointArray.Length; i++)
            {
                var point = pointArray[i];

                if (!field.Contains(point))
                    continue;

                var chip = field.Chips[point];
                var cell = field.Cells[point];

                // A point qualifies only if it is inside the field, on a non-hole cell with no
                // blocker, holding a chip that is in an allowed state, removable by explosion and
                // free of barriers.
                if (cell.IsFieldish && chip.IsAllowState && chip.IsRemovableByExplosion && !chip.HasBarrier && !cell.HasBlocker)
                {
                    allSuitableIndexes.Add(i);

                    var chipType = chip.Type;
                    var bonusType = chip.BonusType;

                    if (bonusType == ChipBonusType.None)
                    {
                        if (chipType == type)
                        {
                            chipSuitableIndexes.Add(i);
                        }
                        else
                        {
                            targetSuitableIndexes.Add(i);
                        }
                    }
                    else
                    {
                        bonusSuitableIndexes.Add(i);
                    }
                }
            }

            // Priority: plain chips of a type other than the goal's, then plain chips of the
            // goal's type, then bonus chips. Within a group the choice is uniform; Point.Default
            // is returned when nothing qualifies.
            if (targetSuitableIndexes.Count > 0)
            {
                int bonusCount = GetRandom(targetSuitableIndexes);
                return pointArray[targetSuitableIndexes[bonusCount]];
            }
            else if (chipSuitableIndexes.Count > 0)
            {
                int bonusCount = GetRandom(chipSuitableIndexes);
                return pointArray[chipSuitableIndexes[bonusCount]];
            }
            else if (bonusSuitableIndexes.Count > 0)
            {
                int bonusCount = GetRandom(bonusSuitableIndexes);
                return pointArray[bonusSuitableIndexes[bonusCount]];
            }
            else
            {
                return Point.Default;
            }
        }

        /// <summary>
        /// Returns an index into the list: -1 when empty, 0 for a single entry, otherwise uniform
        /// over 0 to count-1. Callers here pass only non-empty lists.
        /// </summary>
        int GetRandom(List<int> list)
        {
            int count = list.Count;

            switch (count)
            {
                case 0:
                    return -1;
                case 1:
                    return 0;
                default:
                    int result = UnityEngine.Random.Range(0, count);
                    return result;
            }
        }

        List<Point> GetSurpriceBoxes(Field field)
        {
            var result = new List<Point>();

            // Collects every cell whose blocker is a surprise box, regardless of its value.
            field.Cells.ForEach((Point point, Cell cell) =>
            {
                if(cell.Blocker.Type == BlockerType.SurpriseBox)
                {
                    result.Add(point);
                }
            });

            return result;
        }

        public bool HasExtraGoals()
        {
            // Checks only actions that GetAciton has not yet handed out; BonusChip and all other
            // kinds count as false.
            return actions.Exists(act =>
            {
                switch (act.type)
                {
                    case SurpriseBoxActionType.ExtraGoal:
                    case SurpriseBoxActionType.DropItem:
                    case SurpriseBoxActionType.BlockedExtraGoal:
                        return true;
                    case SurpriseBoxActionType.BonusChip:
                    default:
                        return false;
                }
            });
        }
    }

    [Serializable]
    public class SurpriseBoxBonusPossibility
    {
        public ChipBonusType type;

        /// <summary>
        /// A weight relative to the other entries' weights.
        /// </summary>
        public int possibility;
    }

    [Serializable]
    public class SurpriseBoxAction
    {
        public SurpriseBoxActionType type;

        /// <summary>
        /// Set by GetAciton on the bonus results it builds.
        /// </summary>
        public ChipBonusType chipBonusType;
    }
}
