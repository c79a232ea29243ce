/*
 * Seeker bonus: it flies from its own cell to a target cell and explodes there. Modify processes
 * the seeker cell, then prepares the target and starts the flight, and finally may collect a coin.
 * While the flight runs, the target chip is blocked from removal by explosion and its cell is
 * locked against swaps and gravity. When the animation finishes, these locks are released and the
 * target is processed. Subclasses change the flight animation, the animal events and the target
 * handling.
 */
using System;
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;
using Action = System.Action;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionSeeker : FieldModification
    {
        protected Point seekerPosition;
        protected Point targetPosition;
        protected BaseChip targetChip;
        protected BaseChip baseChip;

        public StartExplosionSeeker(Point seekerPosition, Point targetPosition, BaseChip baseChip = null)
        {
            // Seeker and target must be different points.
            Check.True(seekerPosition != targetPosition, "SeekerPosition == TargetPosition == {0}", seekerPosition);
            this.seekerPosition = seekerPosition;
            this.targetPosition = targetPosition;
            this.baseChip = baseChip;
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            ProcessSeeker(field, mechanics);
            ProcessTarget(field, mechanics);
            CollectCoinIfWin();
        }

        protected virtual void ProcessSeeker(Field field, PositionMechanicsBox mechanics)
        {
            Chip seeker = field.Chips[seekerPosition];
            // The flying chip uses the given chip's type when one is passed, and otherwise the
            // seeker's own type.
            targetChip = new BaseChip(baseChip == null ? seeker.Type : baseChip.Type);
            // The bonus is activated only for a seeker-type bonus that is not already active.
            if (!seeker.IsBonusActivated && seeker.BonusType.IsSeekerType()) {
                seeker.BonusState = ChipBonusState.Activated;
            }
            // The seeker cell is processed with empty process info and this modification's own
            // delays.
            mechanics.ProcessPosition(this, seekerPosition, field, ProcessInfo.Empty);
        }

        protected virtual void OnStartAnimalEvent()
        {
            Animal.OnSeekerActivation();
        }

        protected virtual void OnFinishAnimalEvent()
        {
        }

        protected virtual ProcessInfo GetProcessInfo()
        {
            // Target processing is not ordered and covers blocker, chip and tile processes, with
            // the seeker named as instigator.
            var info = ProcessInfo.NotOrdered;
            info.AddProcess(ProcessType.Blocker, ProcessType.Chip, ProcessType.Tile);
            info.InstigatorChip = Field.Chips[seekerPosition].BaseChip;
            info.InstigatorPoint = seekerPosition;
            return info;
        }

        protected virtual void ProcessTarget(Field field, PositionMechanicsBox mechanics)
        {
            Chip target = field.Chips[targetPosition];
            // An empty cell gets no hit animation, but it is still locked and later processed.
            if (target.Type != ChipType.None) {
                viewController.AffectBySeeker(targetPosition, AddDelays);
            }
            target.BlockRemoveByExplosion();
            Cell targetCell = field.Cells[targetPosition];
            targetCell.LockSwap();
            targetCell.LockGravity();
            AnimateSeekerFlying()
                .OnStart(OnStartAnimalEvent)
                .OnFinish(OnFinishAnimalEvent)
                .OnFinish(() => OnExplosion(field, mechanics, target, targetCell));
        }

        protected virtual void OnExplosion(Field field, PositionMechanicsBox mechanics, Chip target, Cell targetCell)
        {
            target.AllowRemoveByExplosion();
            targetCell.UnlockSwap();
            targetCell.UnlockGravity();
            // Runs from the flight animation's finish callback, so no further delay is added here.
            mechanics.ProcessPosition(Delays.Empty, targetPosition, field, GetProcessInfo());
        }

        protected virtual Delays TargetDelays
        {
            get { return new DelaysDecorator(this, durations.Seeker.Duration, 0); }
        }

        protected virtual AnimationQueueEvents AnimateSeekerFlying()
        {
            AnimationQueueEvents queueSeekerFlying = 
                viewController.ActivateSeeker(targetChip, seekerPosition, targetPosition, AddDelays);
            queueSeekerFlying.OnStart(PlayFlySound);
            return queueSeekerFlying;
        }

        protected virtual void PlayFlySound()
        {
            audioManager.PlaySound("butterfly_fly");
        }

        protected virtual void CollectCoinIfWin()
        {
            if (GameController.FinalCascadeLaunched) {
                viewController.AnimateCoinCollected(seekerPosition, AddDelays).OnFinish(() => GameController.CollectCoin(false));
            }
        }

        protected override string GetNotifyMessage()
        {
            return string.Format(logSettings.GetFormat("explosion"), GetChipInfo(seekerPosition), GetChipInfo(targetPosition));
        }
    }
}
