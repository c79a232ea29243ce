/*
 * Combination of a line bonus and an area bomb that fires two lines one after the other. The base
 * is given an empty line, and the constructor instead builds one ExplosionLine over both lines,
 * the start and the combination point. Modify activates the start's bonus and dismisses and hides
 * the start and combination chips. It then processes the first line and afterwards the second line
 * with a later offset, and plays the combination animation with a sound at iterations 0 and 2. The
 * process info also names the combination point and its chip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;
using Action = System.Action;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionLineAndBomb : StartExplosion
    {
        /// <summary>
        /// Second chip of the pair; when it equals explosionStart it is not processed a second
        /// time.
        /// </summary>
        private Point combination;
        /// <summary>
        /// Stored as given and enumerated again when processing and logging, so a lazy sequence is
        /// evaluated each time.
        /// </summary>
        private IEnumerable<Point> firstLine;
        private IEnumerable<Point> secondLine;
        private BaseChip bombChip;


        public StartExplosionLineAndBomb(Point explosionStart, Point combination, IEnumerable<Point> firstLine, IEnumerable<Point> secondLine)
            : base(explosionStart, new Point[0]) 
        {
            // Neither line may contain the start or the combination point, because
            // ProcessExplosionStart handles those two.
            Check.False(firstLine.Any(x => x == explosionStart), "First Line contains explosion start at position {0}", explosionStart);
            Check.False(secondLine.Any(x => x == explosionStart), "Second Line contains explosion start at position {0}", explosionStart);
            Check.False(firstLine.Any(x => x == combination), "First Line contains combination at position {0}", combination);
            Check.False(secondLine.Any(x => x == combination), "Second Line contains combination at position {0}", combination);
            this.combination = combination;
            this.firstLine = firstLine;
            this.secondLine = secondLine;
            // Adding the start and the combination makes the explosion cover every affected point,
            // with the start also serving as its origin.
            Point[] line = firstLine.Concat(secondLine).Concat(new[] { explosionStart, combination }).ToArray();
            explosion = new ExplosionLine(line, explosionStart);
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            // Ends in an exception when neither the start chip nor its combo chip holds an
            // AOEStage1 bonus.
            bombChip = FindBonusInCombination(field.Chips[explosionStart], ChipBonusType.AOEStage1);
            field.Chips[explosionStart].BonusState = ChipBonusState.Activated;
            ProcessExplosionStart(mechanics, field);
            ProcessLineExceptStart(mechanics, field);
            viewController.CombinationAOEAndLine(explosionStart, bombChip, AddDelays)
                          .OnStart(Animal.OnBonusCombination)
                          .OnIteration(0, PlaySound)
                          .OnIteration(2, PlaySound);
        }

        protected BaseChip FindBonusInCombination(Chip combination, ChipBonusType bonusType)
        {
            // The chip must carry a combo chip. Its own bonus is checked first, then the combo
            // chip's, and in the combo case a new BaseChip is built from the combo's type and
            // bonus.
            Check.NotNull(combination.ComboChip, "Target chip is not combination: {0}", combination);
            BaseChip target;
            if (combination.BonusType == bonusType) {
                target = combination.BaseChip;
            } else if (combination.ComboChip.BonusType == bonusType) {
                target = new BaseChip(combination.ComboChip.Type, combination.ComboChip.BonusType);
            } else {
                string message = string.Format ("Combination {0} doesn't contain bonus type {1}", combination, bonusType);
                throw new Exception(message);
            }
            return target;
        }

        protected override ProcessInfo GetProcessInfo()
        {
            ProcessInfo info = base.GetProcessInfo();
            info.CombinationPoint = combination;
            info.CombinationChip = Field.Chips[combination].BaseChip;
            return info;
        }

        protected override void ProcessExplosionStart(PositionMechanicsBox mechanics, Field field)
        {

            field.Chips[explosionStart].State = ChipState.Dismiss;
            HideChipView(explosionStart, AddDelays);
            if (explosionStart != combination) {
                field.Chips[combination].State = ChipState.Dismiss;
                // The combination point is processed with this modification's own delays, while
                // the start point is only dismissed and hidden here.
                mechanics.ProcessPosition(this, combination, field, GetProcessInfo());
                HideChipView(combination, AddDelays);
            }
        }

        protected override void ProcessLineExceptStart(PositionMechanicsBox mechanics, Field field)
        {
            foreach (Point position in firstLine) {
                mechanics.ProcessPosition(FirstLineDelay(position), position, field, GetProcessInfo());
            }
            foreach (Point position in secondLine) {
                mechanics.ProcessPosition(SecondLineDelay(position), position, field, GetProcessInfo());
            }
        }

        private void HideChipView(Point position, AddDelays addDelays)
        {
            // The hide is silent, and the chip state becomes DismissEnd only once the view
            // animation finishes.
            viewController.DismissChipSilently(position, addDelays)
                          .OnFinish(() => Field.Chips[position].State = ChipState.DismissEnd);
        }

        private float CreateCombinationDuration
        {
            get { return durations.CombinationBombAndLine[0]; }
        }

        private float OneLineDuration
        {
            get
            {
                // Sum of segments 1 to 3 of the combination animation, which is the time given to
                // one line.
                return durations.CombinationBombAndLine[1] +
                       durations.CombinationBombAndLine[2] +
                       durations.CombinationBombAndLine[3];
            }
        }

        private Delays FirstLineDelay(Point position)
        {
            // The first line starts after the creation segment, and its After grows by
            // OneLineDuration. With segments 0.2, 0.1, 0.3 and 0.1, for example, it gets Before +
            // 0.2 and After + 0.5.
            return new DelaysDecorator(explosion.GetDelaysFor(position),
                                       Before + CreateCombinationDuration,
                                       After + OneLineDuration);
        }

        private Delays SecondLineDelay(Point position)
        {
            // The second line is offset past the first: with the same segments it gets Before +
            // 0.7 and the plain After.
            return new DelaysDecorator(explosion.GetDelaysFor(position),
                                       Before + CreateCombinationDuration + OneLineDuration,
                                       After);
        }

        private void PlaySound()
        {
            audioManager.PlaySound("bomb_and_line");
        }

        protected override string GetSrartPointNotify()
        {
            // The log reports both points of the pair as the start.
            return GetBetweenInfo(explosionStart, combination); 
        }

        protected override string GetLineNotify()
        {
            IEnumerable<Point> line = firstLine.Concat(secondLine);
            return GetManyPointsInfo(line);
        }
    }
}
