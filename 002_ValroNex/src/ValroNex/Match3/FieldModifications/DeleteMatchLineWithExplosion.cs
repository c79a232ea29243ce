/*
 * Deletes a matched line whose chip at explosionStart sets off an explosion. After the base match
 * count and goal check, the start point is processed first and then every other line point, each
 * with delays from an ExplosionLine built from the line. For seeker and box-with-seekers starts,
 * the other points are blocked from explosion removal before the start is processed. Each block is
 * lifted just before that point is processed.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;
using System.Linq;

namespace ValroNex.Match3.FieldModifications {

    public class DeleteMatchLineWithExplosion : DeleteMatchLine
    {
        private Point explosionStart;
        private Explosion explosion;

        public DeleteMatchLineWithExplosion(Point[] line, Point explosionStart)
            : base (line)
        {
            this.explosionStart = explosionStart;
            this.explosion = new ExplosionLine(line, explosionStart);
        }

        public override void UpdateField(PositionMechanicsBox mechanics, Field field)
        {
            UpdateMatchCount();
            CheckTargetChipsDestroy(field);
            // This is a deferred LINQ query. It is enumerated in both loops below and filtered
            // again each time.
            var explosionPoints = line.Where(x => x != explosionStart);
            BlockExplosionPoints(field, explosionPoints);
            ProcessExplosionStart(mechanics, field, explosionStart);
            ProcessExplosionPoints(mechanics, field, explosionPoints);
        }

        private ProcessInfo GetExplosionProcessInfo()
        {
            var info = ProcessInfo.Empty;
			var bonusType = Field.Chips[explosionStart].BaseChip.BonusType;
			// Plain, seeker and box-with-seekers starts leave the instigator unset. Any other
			// bonus type is recorded as the instigator chip and point.
			switch (bonusType)
			{
				case ChipBonusType.None:
				case ChipBonusType.Seeker:
				case ChipBonusType.BoxWithSeekers:
				{
					break;
				}
				default:
				{
					info.InstigatorChip = Field.Chips[explosionStart].BaseChip;
                    info.InstigatorPoint = explosionStart;
                    break;
				}
			}

            return info;
        }

        private void ProcessExplosionStart(PositionMechanicsBox mechanics, Field field, Point position)
        {
            field.Chips[position].BlockRemoveByExplosion();
            field.Chips[position].AllowRemoveByExplosion();

            mechanics.ProcessPosition(explosion.GetDelaysFor(position), position, field, GetExplosionProcessInfo());
        }

        private void BlockExplosionPoints(Field field, System.Collections.Generic.IEnumerable<Point> points)
        {
            var bonusType = field.Chips[explosionStart].BonusType;
            var blockExplosion = bonusType == ChipBonusType.Seeker || bonusType == ChipBonusType.BoxWithSeekers;
            if (blockExplosion)
            {
                foreach (var p in points)
                {
                    field.Chips[p].BlockRemoveByExplosion();
                }
            }
        }

        private void ProcessExplosionPoints(PositionMechanicsBox mechanics, Field field, System.Collections.Generic.IEnumerable<Point> points)
        {
            foreach (var point in points)
            {
                // Unblocks each point right before it is processed, which undoes
                // BlockExplosionPoints for seeker starts.
                field.Chips[point].AllowRemoveByExplosion();
                mechanics.ProcessPosition(explosion.GetDelaysFor(point), point, field, GetExplosionProcessInfo());
            }
        }
    }
}
