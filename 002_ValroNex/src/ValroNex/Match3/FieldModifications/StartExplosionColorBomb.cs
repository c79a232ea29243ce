/*
 * Color bomb activation: tentacles reach from the start to each point in the line, one after
 * another. Before anything is processed, every line chip is blocked from removal by explosion, and
 * each is unblocked just before its own ProcessPosition call. Tentacle and hit animations are
 * staggered by index. The field processing for every position shares one delay that falls after
 * the last tentacle.
 */
using ValroNex.AnimationQueue;
using ValroNex.Extensions;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{

    public class StartExplosionColorBomb : StartExplosion
    {
    
        public StartExplosionColorBomb(Point explosionStart, Point[] lineExceptStart)
            : base(explosionStart, lineExceptStart) {}

        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            BlockLineExceptStart(field);
            base.UpdateField(mechanics, field); 
        }

        protected override void ProcessExplosionStart(PositionMechanicsBox mechanics, Field field)
        {
            CollectCoinIfWin();
            field.Chips[explosionStart].State = ChipState.Dismiss;
            field.Chips[explosionStart].BonusState = ChipBonusState.Activated;
            // Activation and dismiss are only animated here; this override never passes the start
            // point to ProcessPosition.
            viewController.ActivateColorBomb(explosionStart, AddDelays).OnStart(Animal.OnColorBombActivated);
            // The dismiss waits for the same delay as the line processing, and on its first
            // iteration the bomb chip reaches DismissEnd.
            viewController.DismissChip(explosionStart, ColorBombDelays.AddDelays)
                         .OnIteration(0, () => field.Chips[explosionStart].State = ChipState.DismissEnd)
                         .OnIteration(0, Animal.OnColorBombExploded);
        }

        protected virtual void BlockLineExceptStart(Field field)
        {
            lineExceptStart.ForEach(x => field.Chips[x].BlockRemoveByExplosion());
        }

        protected override void ProcessPositionInLine(PositionMechanicsBox mechanics, Field field, int index)
        {
            Point position = lineExceptStart[index];
            field.Chips[position].AllowRemoveByExplosion();
            viewController.LetColorBombTentacle(explosionStart, position, AddDelayForTentacle(index).AddDelays)
                          .OnStart(PlayTentacleSound);
            // Chips under a barrier get no hit animation, but the tentacle and the field
            // processing still run.
            if (!field.Chips[position].HasBarrier) {
                viewController.AffectByColorBomb(position, AddDelayForTarget(index).AddDelays);
            }
            mechanics.ProcessPosition(ColorBombDelays, position, field, GetProcessInfo());
        }

        protected virtual Delays ColorBombDelays
        {
            // Uses the last index, so every position waits for the final tentacle's offset plus
            // one full tentacle duration. With an empty line the index is -1 and the tentacle
            // offset turns negative.
            get { return new DelaysDecorator(AddDelayForTentacle(lineExceptStart.Length - 1), durations.ColorBombTentacle.Duration, 0); }
        }

        protected Delays AddDelayForTarget(int index)
        {
            // Builds on the previous index's tentacle offset: for index 3 this is
            // ColorBombTentacle[1] * 2 plus the first three tentacle segments.
            return new DelaysDecorator(AddDelayForTentacle(index - 1),
                                       durations.ColorBombTentacle[0] + durations.ColorBombTentacle[1] + durations.ColorBombTentacle[2],
                                       0);
        }

        protected virtual Delays AddDelayForTentacle(int index)
        {
            // Tentacle i is offset by ColorBombTentacle[1] * i, e.g. 0, 0.1 and 0.2 for a segment
            // of 0.1.
            return new DelaysDecorator(this, durations.ColorBombTentacle[1] * index, 0);
        }

        protected virtual void PlayTentacleSound()
        {
            audioManager.PlayRandomSound("color_bomb");
        }
    }
}
