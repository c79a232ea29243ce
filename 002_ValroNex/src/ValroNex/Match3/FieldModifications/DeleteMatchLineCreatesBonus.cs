/*
 * Merges a matched line into one new bonus chip. Every other line position is blocked from
 * explosion while the bonus is created. Each is then unblocked and either processed normally
 * (bonuses, barriers, blocked cells) or slid into the bonus position with a put-together animation
 * that may also fly a goal icon. The delays come from the put-together durations so that the line
 * chips, the bonus and the goal icons line up.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications {

    public class DeleteMatchLineCreatesBonus : CreateBonus
    {
        protected Point[] lineExceptNewBonus;
        
        public DeleteMatchLineCreatesBonus(Point[] line, Point newBonusPosition, BaseChip newBonus)
            : base (newBonusPosition, newBonus)
        {
            // Sized one less than line because newBonusPosition is skipped. For line A,B,C with
            // the bonus at B, offset becomes -1 at B, so C lands at index 1 and the result is A,C.
            lineExceptNewBonus = new Point[line.Length - 1];
            int offset = 0;

			for (int i = 0; i < line.Length; i++)
			{
				var pos = line[i];
				if (pos == newBonusPosition)
				{
					offset = -1;
					continue;
				}

				lineExceptNewBonus[i + offset] = pos;
			}

		}

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            // Block all animated chips from destroying
            for (int i = 0; i < lineExceptNewBonus.Length; i++)
            {
                var pos = lineExceptNewBonus[i];
                field.Chips[pos].BlockRemoveByExplosion();
            }

            var removedChipsCount = lineExceptNewBonus.Length;
            CreateBonusAtPosition(BonusDelays, mechanics, field, newBonusPosition, child,
                chipsForBonus: removedChipsCount);

            CheckTargetChipsDestroy(field);

            for (int i = 0; i < lineExceptNewBonus.Length; i++)
            {
                var pos = lineExceptNewBonus[i];
                var chip = field.Chips[pos];
                chip.AllowRemoveByExplosion();

                // Bonuses, barriers and cells with blockers go through the regular mechanics
                // instead of being merged into the bonus.
                if (chip.IsBonus || chip.HasBarrier || field.Cells[pos].HasBlocker)
                {
                    mechanics.ProcessPosition(this, pos, field, ProcessInfo.Empty);
                }
                else
                {
                    ProcessPutTogetherChip(mechanics, field, pos);
                }
            }

            viewController.LightOut(lineExceptNewBonus);
            viewController.LightOut(newBonusPosition);
            PlayDestroyChipSound();
        }

        private void ProcessPutTogetherChip(PositionMechanicsBox mechanics, Field field, Point position)
        {
            // Only chips in an allowed state are merged; other chips are left as they are.
            if (field.Chips[position].IsAllowState)
            {
                field.Chips[position].State = ChipState.Dismiss;
                // Processed with LineDelays, which are offset by the full put-together duration.
                mechanics.ProcessPosition(LineDelays, position, field, ProcessInfo.Empty);

                viewController.PutTogether(position, newBonusPosition, AddDelays)
                    .OnFinish(() => { field.Chips[position].State = ChipState.DismissEnd; });
                BaseChip chip = field.Chips[position].BaseChip;

                GoalViewData data = goalController.CheckChipGoal(chip);
                if (!data.IsDefault)
                {
                    viewController.AnimateChipGoalCollected(
                        newBonusPosition,
                        chip,
                        data,
                        new AddDelays(GetGoalDelaysForIndex(data.Index).AddDelays)
                        ).OnFinish(data.Apply);
                }
            }
        }

        /// <summary>
        /// These delays are offset by the whole put-together duration: its before part, main part
        /// and tail.
        /// </summary>
        protected Delays LineDelays =>
            new DelaysDecorator(this, durations.PutTogether.FullDuration);

        /// <summary>
        /// Offset by Before plus Duration of the put-together timing, leaving out the tail that
        /// LineDelays include.
        /// </summary>
        protected Delays BonusDelays =>
            new DelaysDecorator(this, durations.PutTogether.Before + durations.PutTogether.Duration);

        /// <summary>
        /// Staggers the goal icons: index 0 starts at BonusDelays, and index 2 adds two
        /// put-together durations on top.
        /// </summary>
        protected Delays GetGoalDelaysForIndex(int index) =>
            new DelaysDecorator(BonusDelays, durations.PutTogether.Duration * index);

        /// <summary>
        /// The sound uses the count read before it is raised by one.
        /// </summary>
        protected void PlayDestroyChipSound()
        {
            var chipCount = GameController.MatchCounter.GetCurrentMatchCount();
            audioManager.PlayPrefixSoundClampedBy("chip_remove", chipCount);
            GameController.MatchCounter.IncreaseMatchCount(1);
        }

        protected virtual void CheckTargetChipsDestroy(Field field)
        {
            // Unlike the base match-line check, this looks at the chip at the new bonus position.
            var hasTargetChip = goalController.IsSimpleGoal(field.Chips[newBonusPosition].Type);
            if (hasTargetChip)
            {
                Animal.OnDeleteMatchLine();
            }
        }

        protected override string GetNotifyMessage()
        {
            return string.Format(logSettings.GetFormat("putTogether"),
                GetChipInfo(newBonusPosition, child),
                GetManyPointsInfo(lineExceptNewBonus));
        }
    }
}
