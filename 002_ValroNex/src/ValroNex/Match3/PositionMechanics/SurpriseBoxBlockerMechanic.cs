/*
 * Handles surprise box blockers. Each accepted hit breaks the box through the inherited
 * BreakBlocker. When the blocker's value is 1, or the DeleteChip booster is used, the field's
 * handler also picks an action. It can place a random or colour-bomb bonus, a drop item, or an
 * extra goal chip under a stone. Or it can collect an extra resource at the box itself. Every
 * placement travels from the box to its target through SurpriseBoxItemSpawn.
 */
using System;
using System.Linq;
using ValroNex.Match3.Boosters;
using Discord;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.FieldModifications;
using UnityEngine;

namespace ValroNex.Match3.PositionMechanics
{
    public class SurpriseBoxBlockerMechanic : CellBlockerMechanic
    {
        public SurpriseBoxBlockerMechanic(AddModification addModification) : base(addModification)
        {
            
        }

        /// <summary>
        /// Replaces the base Stone or Bush choice, so only SurpriseBox blockers pass CanProcess.
        /// </summary>
        protected override bool SelectBlocker(Blocker blocker)
        {
            return blocker.Type == BlockerType.SurpriseBox;
        }

        protected override bool NeedProcess(Field field, Point position, ProcessInfo info)
        {
            bool res = base.NeedProcess(field, position, info);
            if (!res)
                return false;

            // At value 1, a hit involving a colour bomb as either chip is refused. At any other
            // value, every hit the base accepts goes through.
            bool refusesColorBombs = field.Cells[position].Blocker.Value == 1;
            if (refusesColorBombs)
                return info.InstigatorChip.Type != ChipType.ColorBomb && info.CombinationChip.Type != ChipType.ColorBomb;
            else
                return true;
        }
        
        protected override void Process(Field field, Point position, ProcessInfo info, int? chipsRemoved = null)
        {
            // Read before base.Process queues BreakBlocker, so the decision uses the blocker's
            // value as it was hit.
            bool needAction = field.Cells[position].Blocker.Value == 1 || info.BoosterType == BoosterType.DeleteChip;
            base.Process(field, position, info, chipsRemoved);

            if (needAction)
                ChooseAction(field, position);
        }

        /// <summary>
        /// The handler picks the action and, where needed, the target point. None is treated the
        /// same as BonusChip.
        /// </summary>
        protected virtual void ChooseAction(Field field, Point position)
        {
            SurpriseBoxHandler handler = field.GetSurpriceBoxHandler();
            SurpriseBoxAction action = handler.GetAciton(field, position);
            Check.NotNull("You must make some action on Surprice Box break", "Actual object is null");

            switch (action.type)
            {
                case SurpriseBoxActionType.None:
                case SurpriseBoxActionType.BonusChip:
                    SpawnBonus(field, position, handler.GetRandomPoint(field), action.chipBonusType);
                    break;
                case SurpriseBoxActionType.DropItem:
                    SpawnDropItem(field, position, handler.GetDropItemPoint(field));
                    break;
                case SurpriseBoxActionType.ExtraGoal:
                    SpawnExtraGoal(field, position);
                    break;
                case SurpriseBoxActionType.BlockedExtraGoal:
                    Point point = handler.GetRandomPoint(field);
                    SpawnBlocker(field, position, point);
                    break;
            }
        }

        protected void SpawnBonus(Field field, Point origin, Point point, ChipBonusType bonusType)
        {
            // A ColorBomb bonus needs the ColorBomb chip type. Any other bonus gets a random
            // colour from the field.
            ChipType type = bonusType == ChipBonusType.ColorBomb ? ChipType.ColorBomb : field.GetRandomChipType();
            Chip bonusChip = new Chip(type, bonusType, ChipState.Stop, ChipBonusState.Inactive);
            SpawnSurpriseBoxItem(field, origin, point, bonusChip);
        }

        protected void SpawnDropItem(Field field, Point origin, Point point)
        {
            Chip dropItemChip = new Chip(ChipType.DropItem, ChipBonusType.None, ChipState.Stop, ChipBonusState.Inactive);
            SpawnSurpriseBoxItem(field, origin, point, dropItemChip);
        }

        protected void SpawnExtraGoal(Field field, Point point)
        {
            var extraGoal = new Chip(ChipType.ExtraGoal, ChipBonusType.None, ChipState.Stop, ChipBonusState.Inactive);
            // No chip is placed for this action; the resource is collected at the box's own
            // position.
            var extraGoalModule = new CollectExtraResource(point, false);
            AddModification(extraGoalModule, field);
        }

        protected void SpawnBlocker(Field field, Point origin, Point point)
        {
            var extraGoal = new Chip(ChipType.ExtraGoal, ChipBonusType.None, ChipState.Stop, ChipBonusState.Inactive);
            // Builds a stone with value 1 that sits over the extra goal chip at the target point.
            var blocker = new Blocker(BlockerType.Stone, 1, true);
            SpawnSurpriseBoxItem(field, origin, point, extraGoal, blocker);
        }

        /// <summary>
        /// Queues AddChip on an empty cell. On an occupied cell it queues ChangeChip with only the
        /// new chip's BaseChip, and does nothing at Point.Default.
        /// </summary>
        protected void SpawnChip(Field field, Point point, Chip chip)
        {
            if (point == Point.Default)
            {
                Discord.Log.Warning("Can't spawn chip at Point.Default position");
                return;
            }

            FieldModification module;
            if (field.Chips[point].Type == ChipType.None)
            {
                module = new AddChip(point, chip);
            }
            else
            {
                module = new ChangeChip(point, chip.BaseChip);
            }
            AddModification(module, field);
        }

        private void SpawnSurpriseBoxItem(Field field, Point from, Point to, Chip newChip, Blocker newBlocker = null)
        {
            // Point.Default stands for "no location found". A warning is logged and nothing is
            // queued.
            if (to == Point.Default)
            {
                Discord.Log.Warning("Can't spawn chip at Point.Default position");
                return;
            }
         
            FieldModification module = new SurpriseBoxItemSpawn(from, to, newChip, newBlocker);
            AddModification(module, field);
        }
    }
}
