/*
 * Second stage of an area-of-effect combination: it explodes like a plain StartExplosion. After
 * the base animation, it plays the AOE combo activation at the start for the stored bonus chip's
 * type and raises the combination event when that starts.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionAOEComboStage2 : StartExplosion
    {
        protected BaseChip bonus;

        public StartExplosionAOEComboStage2(Point explosionStart, BaseChip bonus, Point[] lineExceptStart) : base(explosionStart, lineExceptStart)
        {
            this.bonus = bonus;
        }

        public override void Animate(ViewController view)
        {
            base.Animate(view);
            view.ActivateAOECombo(explosionStart, bonus.Type, AddDelays).OnStart(Animal.OnBonusCombination);
        }
    }
}
