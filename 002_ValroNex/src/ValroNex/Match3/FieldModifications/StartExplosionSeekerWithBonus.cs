/*
 * Seeker combined with another bonus, which the seeker carries to the target. Modify first makes
 * sure seekerPosition holds the seeker chip, then dismisses the partner chip, flies the seeker
 * with the combined chip and turns the target into a bonus. If the target already has a line,
 * AOEStage1 or seeker bonus, a combo chip is attached when it explodes; otherwise the target's
 * bonus type is replaced. When the two chips are on different cells, a create-combination
 * animation plays before the flight.
 */
using System;
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3.View;
using UnityEngine;
using Action = System.Action;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionSeekerWithBonus : StartExplosionSeeker
    {
        private ComboChip combination;
        private Point comboPoint;
        private BaseChip combinationChip;
        private Action onCombinationFinished;
        private ComboChip combo;
        /// <summary>
        /// Set in the constructor; swapping the points later keeps them different, so the value
        /// stays valid.
        /// </summary>
        private bool needCombo = true;

        public StartExplosionSeekerWithBonus(Point seekerPosition, ComboChip combination, Point targetPosition)
            : base(seekerPosition, targetPosition, null) 
        {
            this.combination = combination;
            comboPoint = combination.Point;
            needCombo = seekerPosition != comboPoint;
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            // Must run before base.Modify, since every later step reads seekerPosition and
            // comboPoint.
            CheckSeekerPosition(field);
            base.Modify(field, mechanics);
        }

        protected override void ProcessSeeker(Field field, PositionMechanicsBox mechanics)
        {
            ChipGrid chips = field.Chips;
            CellGrid cells = field.Cells;

            Chip comboChip = chips[comboPoint];
            comboChip.BonusState = ChipBonusState.Activated;
            comboChip.State = ChipState.Dismiss;
            // The partner chip reaches DismissEnd only after its silent dismiss animation ends.
            viewController.DismissChipSilently(comboPoint, AddDelays).OnFinish(() => comboChip.State = ChipState.DismissEnd);
            Cell seekerCell = cells[seekerPosition];
            Cell comboCell = cells[comboPoint];
            // Stored now and run by OnCombination, either when the combination animation ends or
            // when the flight starts, to end the animation on both cells.
            onCombinationFinished = () =>
            {
                seekerCell.EndAnimation();
                comboCell.EndAnimation();
            };
            // Horizontal and Vertical stay as they are and AOEStage1 becomes AOEStage2. Any other
            // bonus throws here, before the target is touched.
            combinationChip = new BaseChip(combination.Type, CalculateNewBonusType(combination.BonusType));
            // baseChip is null here, so the flying chip takes the seeker's own type.
            base.ProcessSeeker(field, mechanics);
        }

        private void CheckSeekerPosition(Field field)
        {
            Chip seekerChip = field.Chips[seekerPosition];
            // If the chip at seekerPosition is not the seeker, the partner was passed in its place
            // and the two points are swapped.
            bool needSwapCells = seekerChip.BonusType != ChipBonusType.Seeker;
            if (needSwapCells) {
                // reverse points
                Point swap = seekerPosition;
                seekerPosition = comboPoint;
                comboPoint = swap;
            }
        }

        protected override void ProcessTarget(Field field, PositionMechanicsBox mechanics)
        {
            Chip target = field.Chips[targetPosition];
            // The combo uses the target's chip type with the partner's original bonus, not the
            // upgraded one.
            if (CanMakeCombo(target.BonusType)) {
                combo = new ComboChip(target.Type, combination.BonusType, targetPosition);
            } else {
                // Other targets get the upgraded bonus, for example AOEStage2 from AOEStage1, and
                // a birth chip with the partner's type and original bonus.
                target.BonusType = CalculateNewBonusType(combination.BonusType);
                target.BirthChip = new BirthChip(combination.Type, combination.BonusType);
            }
            target.BonusState = ChipBonusState.Inactive;
            base.ProcessTarget(field, mechanics);
        }

        private bool CanMakeCombo(ChipBonusType bonusType)
        {
            // ColorBomb, AOEStage2 and any type not listed return false.
            switch (bonusType) {
                case ChipBonusType.Horizontal:
                case ChipBonusType.Vertical:
                case ChipBonusType.AOEStage1:
                case ChipBonusType.Seeker:
                    return true;

                case ChipBonusType.ColorBomb:
                case ChipBonusType.AOEStage2:
                    return false;
            }
            return false;
        }

        private ChipBonusType CalculateNewBonusType(ChipBonusType bonusType)
        {
            switch (bonusType) {
                case ChipBonusType.Horizontal:
                case ChipBonusType.Vertical:
                    return bonusType;
                case ChipBonusType.AOEStage1:
                    return ChipBonusType.AOEStage2;
            }
            string message = string.Format("Seeker can not create combination with bonus type {0}", bonusType);
            throw new InvalidOperationException(message);
        }

        protected override AnimationQueueEvents AnimateSeekerFlying()
        {
            // Two animations run in sequence: the combination forms and then the flight starts.
            // The cell callbacks run when the first animation ends.
            if (needCombo) {
                AnimationQueueEvents seekerFlying =  
                    viewController.CreateCombination(seekerPosition, Field.Chips[comboPoint].BaseChip, comboPoint, Field.Chips[seekerPosition].BaseChip, AddDelays)
                                      .OnFinish(OnCombination);
                EventsSequence sequence = new EventsSequence(seekerFlying, () => 
                    viewController.ActivateSeekerCombo(combinationChip, seekerPosition, comboPoint, targetPosition, AddDelays)
                                      .OnStart(PlayFlySound));
                return sequence;
            } else {
                // Both points are the same cell, so the flight starts at once and the cell
                // callbacks run at its start.
                return viewController.ActivateSeekerCombo(combinationChip, seekerPosition, comboPoint, targetPosition, AddDelays)
                                     .OnStart(PlayFlySound)
                                     .OnStart(OnCombination);
            }
        }

        protected virtual void OnCombination()
        {
            // Null until ProcessSeeker has run.
            if (onCombinationFinished != null) {
                onCombinationFinished();
            }
        }

        protected override void OnStartAnimalEvent()
        {
            Animal.OnSeekerBonusActivation();
        }

        protected override void OnFinishAnimalEvent()
        {
            Animal.OnSeekerBonusExplosion();
        }

        protected override Delays TargetDelays
        {
            // Adds the create-combination duration on top of the plain seeker delay.
            get { return new DelaysDecorator(base.TargetDelays, durations.CreateCombination.Duration, 0); }
        }

        protected override void OnExplosion(Field field, PositionMechanicsBox mechanics, Chip target, Cell targetCell)
        {
            // Set only when CanMakeCombo chose the combo branch, and attached just before the
            // target is processed.
            if (combo != null) {
                target.ComboChip = combo; 
            }
            base.OnExplosion(field, mechanics, target, targetCell);
        }

        protected override string GetNotifyMessage()
        {
            return string.Format(logSettings.GetFormat("explosion"), GetBetweenInfo(seekerPosition, comboPoint), GetChipInfo(targetPosition));
        }
    }
}
