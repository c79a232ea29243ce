/*
 * First stage of an area bomb. The start chip is dismissed, given the stored child chip and
 * processed with its own delays, while the line keeps the base behavior. The view shows only the
 * AOE stage-one activation for the bonus type.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionBomb : StartExplosion
    {
        protected BaseChip child;
        protected BaseChip bonus;

        public StartExplosionBomb(Point explosionStart, BaseChip bonus, BaseChip child, Point[] lineExceptStart)
            : base(explosionStart, lineExceptStart)
        {
            this.child = child;
            this.bonus = bonus;
        }

        protected override void ProcessExplosionStart(PositionMechanicsBox mechanics, Field field)
        {
            CollectCoinIfWin();
            field.Chips[explosionStart].State = ChipState.Dismiss;
            field.Chips[explosionStart].Child = child;
            mechanics.ProcessPosition(ProcessDelays, explosionStart, field, GetProcessInfo());
        }

        public override void Animate(ViewController view)
        {
            view.ActivateAOEStage1(explosionStart, bonus.Type, AddDelays).OnStart(Animal.OnAOEBomb1Explosion);
        }

        private Delays ProcessDelays
        {
            // Start processing is offset by one full UpdateChip duration on top of this
            // modification's own delays.
            get { return new DelaysDecorator(this, durations.UpdateChip.FullDuration, 0); }
        }
    }
}
