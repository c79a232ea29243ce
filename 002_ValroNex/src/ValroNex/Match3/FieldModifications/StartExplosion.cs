/*
 * Base for bonus explosions that spread from one start point along a list of other points.
 * UpdateField marks the start chip's bonus as activated and keeps its base chip, then runs
 * ProcessExplosionStart and ProcessLineExceptStart in that order. Subclasses override these steps,
 * the process info and the log text. Each line position goes to the position mechanics with delays
 * from an ExplosionLine built around the start, wrapped by this modification's Before and After
 * offsets.
 */
using ValroNex.AnimationQueue;
using ValroNex.Extensions;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3;
using ValroNex.Match3.View;
using UnityEngine;

namespace ValroNex.Match3.FieldModifications
{
    public abstract class StartExplosion : FieldModification
    {
        /// <summary>
        /// Points hit by the explosion, not including explosionStart; ProcessPositionInLine
        /// receives an index into this array.
        /// </summary>
        protected Point[] lineExceptStart;
        protected Point explosionStart;
        protected BaseChip baseChip;
        protected Explosion explosion;
       
        public StartExplosion(Point explosionStart, Point[] lineExceptStart)
        {
            this.lineExceptStart = lineExceptStart;
            this.explosionStart = explosionStart;
            // Subclasses that change the line or its origin replace this explosion with their own.
            explosion = new ExplosionLine(lineExceptStart, explosionStart);
        }

        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            field.Chips[explosionStart].BonusState = ChipBonusState.Activated;
            baseChip = field.Chips[explosionStart].BaseChip;
            ProcessExplosionStart(mechanics, field);
            ProcessLineExceptStart(mechanics, field);
        }

        protected virtual void ProcessExplosionStart(PositionMechanicsBox mechanics, Field field)
        {
            // The start point uses this modification itself as its delays, so it gets none of the
            // per-position stagger used for the line.
            mechanics.ProcessPosition(this, explosionStart, field, ProcessInfo.Empty);
        }

        protected virtual void ProcessLineExceptStart(PositionMechanicsBox mechanics, Field field)
        {
            for (int i = 0; i < lineExceptStart.Length; i++) {
                ProcessPositionInLine(mechanics, field, i);
            }
        }

        protected virtual void ProcessPositionInLine(PositionMechanicsBox mechanics, Field field, int index)
        {
            Point position = lineExceptStart[index]; 
            mechanics.ProcessPosition(GetDelaysForPosition(position), position, field, GetProcessInfo());
        }

        protected virtual ProcessInfo GetProcessInfo()
        {
            ProcessInfo info = ProcessInfo.Empty;
            info.InstigatorPoint = explosionStart;
            // Reads the chip through the Field property, not through the field argument given to
            // UpdateField.
            info.InstigatorChip = Field.Chips[explosionStart].BaseChip;
            return info;
        }

        protected Delays GetDelaysForPosition(Point position)
        {
            return GetDelaysForPosition(explosion, position);
        }

        protected Delays GetDelaysForPosition(Explosion explosion, Point position)
        {
            // Takes the explosion's own delays for the position and wraps them with this
            // modification's Before and After offsets.
            return new DelaysDecorator(explosion.GetDelaysFor(position), Before, After);
        }

        protected virtual void CollectCoinIfWin()
        {
            // Only while the final cascade runs does the start point play a coin animation, and
            // the coin is collected once that animation finishes.
            if (GameController.FinalCascadeLaunched) {
                viewController.AnimateCoinCollected(explosionStart, AddDelays).OnFinish(() => GameController.CollectCoin(false));
            }
        }

        protected override string GetNotifyMessage()
        {
            return string.Format(logSettings.GetFormat("explosion"), GetSrartPointNotify(), GetLineNotify());
        }

        protected virtual string GetSrartPointNotify()
        {
            return explosionStart.ToString();
        }

        protected virtual string GetLineNotify()
        {
            return GetManyPointsInfo(lineExceptStart);
        }
    }
}
