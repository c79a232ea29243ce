/*
 * Dismisses the chip at one position by marking it Dismiss. A non-goal chip plays the plain
 * dismiss animation with this modification's Before and After folded into its timing. A goal chip
 * plays the goal dismiss animation and, when that ends, a goal-collect animation. Both paths end
 * by setting DismissEnd and may play a color bomb sound at the start.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
    public class Dismiss : FieldModification
    {
        protected Point position;
        protected BaseChip chip;
        protected ProcessInfo info;
        /// <summary>
        /// True when exactly one of the instigator and combination chips is a color bomb (XOR).
        /// When both are color bombs, the extra sound is not played.
        /// </summary>
        private bool shouldPlayColorBombSound;

        public Dismiss(Point position, BaseChip chip, ProcessInfo damageInfo)
        {
            this.position = position;
            this.chip = chip;
            info = damageInfo;

            // Play different sounds
            shouldPlayColorBombSound = (info.InstigatorChip.Type == ChipType.ColorBomb) ^ 
                (info.CombinationChip.Type == ChipType.ColorBomb);
        }

        // Обновляем чипы
        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            field.Chips[position].State = ChipState.Dismiss;

            var goalData = goalController.CheckChipGoal(chip);
            if (goalData.IsDefault)
            {
                viewController.DismissChip(position, AddDismissDelay)
                    .OnStart(PlayDestroyFromColorBomb)
                    .OnIteration(0, () => { field.Chips[position].State = ChipState.DismissEnd; });
            }
            else
            {
                AnimateDismissGoal(goalData);
            }
        }

        private void AnimateDismissGoal(GoalViewData goal)
        {
            viewController.DismissGoalChip(position, AddDelays)
                .OnStart(PlayDestroyFromColorBomb)
                .OnFinish(() =>
                {
                    Field.Chips[position].State = ChipState.DismissEnd;

                    viewController.AnimateChipGoalCollected(
                        position: position,
                        chip: new BaseChip(chip.Type, ChipBonusType.None),
                        data: goal,
                        addDelays: IgnoreDelays
                        ).OnFinish(goal.Apply);
                });
        }

        private RuntimeDuration AddDismissDelay(Duration time)
        {
            var durations = time.Durations;
            // Adds After to the last stage only and Before to the leading delay. For example,
            // stages 0.2, 0.3 with After 0.1 become 0.2, 0.4.
            durations[durations.Length - 1] += After;
            return new RuntimeDuration(time.Before + Before, durations, time.After);
        }

        private void PlayDestroyFromColorBomb()
        {
            if (shouldPlayColorBombSound)
            {
                audioManager.PlaySound("chip_remove_1", true);
            }
        }
    }
}
