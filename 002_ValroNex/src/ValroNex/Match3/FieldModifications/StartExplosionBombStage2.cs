/*
 * Second AOE bomb stage: field changes follow the base explosion, and the animation first handles
 * final-cascade coin collection, then plays the stage-two activation at the start.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
    public class StartExplosionBombStage2 : StartExplosion
    {
        protected BaseChip bonus;

        public StartExplosionBombStage2(Point explosionStart, BaseChip bonus, Point[] lineExceptStart)
            : base(explosionStart, lineExceptStart)
        {
            this.bonus = bonus; 
        }

        public override void Animate(ViewController view)
        {
            CollectCoinIfWin();
            view.ActivateAOEStage2(explosionStart, bonus.Type, AddDelays).OnStart(Animal.OnAOEBomb2Explosion);
        }
    }
}
