/*
 * Two color bombs combined. Both bombs are activated, silently dismissed and processed first, and
 * each one's process info adds tile processing to the info that names the start and the
 * combination. Every line chip is then blocked from removal by explosion before any is processed,
 * and each is unblocked just before its own ProcessPosition call. The line waits for segments 1 to
 * 3 of the combination animation on top of the explosion's per-position delays.
 */
using System;
using System.Linq;
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.Match3.PositionMechanics;
using UnityEngine;
using Action = System.Action;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionTwoColorBombs : StartExplosion
    {
        private Point combination;
        public StartExplosionTwoColorBombs(Point explosionStart, Point combination, Point[] line) : base(explosionStart, line)
        {
            // The line must contain neither bomb, since ProcessExplosionStart handles both.
            Check.False<ArgumentException>(line.Contains(explosionStart), "Line contains explosion start {0}", explosionStart);
            Check.False<ArgumentException>(line.Contains(combination), "Line contains combination {0}", combination);
            this.explosionStart = explosionStart;
            this.combination = combination;
            lineExceptStart = line;
            explosion = new ExplosionLine(line, explosionStart);
        }

        public override void Modify(Field field, PositionMechanicsBox mechanics)
        {
            // Unlike the base UpdateField, the bonus states of both bombs are set inside
            // ProcessExplosionStart.
            ProcessExplosionStart(mechanics, field);
            ProcessLineExceptStart(mechanics, field);
        }

        protected override ProcessInfo GetProcessInfo()
        {
            ProcessInfo info = base.GetProcessInfo();
            info.CombinationChip = Field.Chips[combination].BaseChip;
            info.CombinationPoint = combination;
            return info;
        }

        private ProcessInfo GetStartProcessInfo()
        {
            ProcessInfo info = GetProcessInfo();
            info.AddProcess(ProcessType.Tile);
            return info;
        }

        protected override void ProcessExplosionStart(PositionMechanicsBox mechanics, Field field)
        {
            Chip colorBomb1 = field.Chips[explosionStart];
            Chip colorBomb2 = field.Chips[combination];

            colorBomb1.BonusState = ChipBonusState.Activated;
            colorBomb2.BonusState = ChipBonusState.Activated;
            colorBomb1.State = ChipState.Dismiss;
            colorBomb2.State = ChipState.Dismiss;

            viewController.DismissChipSilently(explosionStart, AddDelays);
            viewController.DismissChipSilently(combination, AddDelays);
            mechanics.ProcessPosition(this, explosionStart, field, GetStartProcessInfo());
            mechanics.ProcessPosition(this, combination, field, GetStartProcessInfo());
            // The extra dog movement plays only when the animal is idle.
            if (Animal.IsIdle) {
                viewController.TwoColorBombDogMove(explosionStart, combination, AddDelays);
            }
            viewController.CombinationColorBombAndColorBomb(explosionStart, combination, AddDelays)
                          .OnStart(PlaySound)
                          .OnIteration(3, () =>
                          {
                              colorBomb1.State = ChipState.DismissEnd;
                              colorBomb2.State = ChipState.DismissEnd;
                          });
        }

        protected override void ProcessLineExceptStart(PositionMechanicsBox mechanics, Field field)
        {
            // The first pass blocks every chip, so a position processed earlier in the second pass
            // cannot remove a later one by explosion.
            for (int i = 0; i < lineExceptStart.Length; i++) {
                Point position = lineExceptStart[i];
                  field.Chips[position].BlockRemoveByExplosion();
            }
            for (int i = 0; i < lineExceptStart.Length; i++) {
                Point position = lineExceptStart[i];
                field.Chips[position].AllowRemoveByExplosion();
                Delays delays = GetDelaysFor(position);
                mechanics.ProcessPosition(delays, position, field, GetProcessInfo());
            }
        }

        private Duration ExplosionDuration { get { return durations.CombinationColorBombAndColorBomb; } }

        private float ExplosionDelay
        {
            get
            {
                // Segment 0 is skipped: for example, segments 0.3, 0.2, 0.4 and 0.1 give a delay
                // of 0.7.
                return ExplosionDuration[1]
                       + ExplosionDuration[2]
                       + ExplosionDuration[3];
            }
        }

        private Delays GetDelaysFor(Point position)
        {
            // Every line position waits ExplosionDelay beyond Before, in addition to its own
            // staggered explosion delay.
            return new DelaysDecorator(explosion.GetDelaysFor(position), Before + ExplosionDelay, After);
        }

        private void PlaySound()
        {
            audioManager.PlaySound("match3_two_color_bombs");
        }
    }
}
