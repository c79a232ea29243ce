/*
 * Explodes a single color bomb by picking a random chip type from the field. It then queues one
 * explosion over each chip of that type that allows combination. Two virtual hooks let subclasses
 * move the bomb position or extend the target list, and both default to no change.
 */
using System.Collections.Generic;
using System.Linq;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	public class ColorBomb : ExplosionPattern
	{
		public ColorBomb(AddModification addModification) : base(addModification)
		{
		}

		public override void Explosion(Field tempField, Point position)
		{
			position = RecalculateActualColorBombPosition(tempField, position);

			var chip = tempField.Chips[position];
			var type = tempField.GetRandomChipType();
			var line = new List<Point>(GetSameTypeChipsPositions(tempField, type).Where(x => tempField.Chips[x].IsCombinationAllowed));

			line = AddAdditionalPositions(line, tempField, chip);

			AddModification(new StartExplosionColorBomb(position, line.ToArray()), tempField);
		}

		protected virtual Point RecalculateActualColorBombPosition(Field tempField, Point position)
		{
			return position;
		}

		protected virtual List<Point> AddAdditionalPositions(List<Point> line, Field tempField, Chip colorBomb)
		{
			return line;
		}
	}
}
