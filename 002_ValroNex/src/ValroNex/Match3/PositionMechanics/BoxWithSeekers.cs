/*
 * Fires up to three seekers from a box bonus, each at a different target from the inherited Seeker
 * search.
 */
using System.Collections.Generic;
using System.Linq;
using ValroNex.Match3.FieldModifications;
using UnityEngine;

namespace ValroNex.Match3.PositionMechanics
{
	class BoxWithSeekers : Seeker
	{
		public BoxWithSeekers(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field field, Point position)
		{
			// The excluded points grow with every target, so no two seekers share a cell and none
			// hits the box itself.
			var additionTargets = new List<Point>{position};
			var chip = field.Chips[position];
			var prefab = chip.BaseChip.clone;
			var type = GetTargetType(field, position);
			var target = FindPossibleTarget(field, type, additionTargets.ToArray());
			// The box explosion is queued before any seeker, whether or not a target exists.
			AddModification.Invoke(new BoxWithSeekersExplosion(position), field);
			// Only a missing first target cancels the bonus. A missing second or third target just
			// means fewer seekers.
			if (target != Point.Default)
			{
				additionTargets.Add(target);
				Fire(field, position, target, prefab);
				target = FindPossibleTarget(field, type, additionTargets.ToArray());

				if (target != Point.Default)
				{
					additionTargets.Add(target);
					Fire(field, position, target, prefab);
				}

				target = FindPossibleTarget(field, type, additionTargets.ToArray());

				if (target != Point.Default)
				{
					additionTargets.Add(target);
					Fire(field, position, target, prefab);
				}
			}
			else
				RemoveActivatedBonus(field, position);
		}
	}
}
