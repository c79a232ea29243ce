/*
 * Explodes a vertical bonus by queueing one modification with the chip's base chip and the
 * one-wide vertical line through its position, minus the position.
 */
using System.Linq;
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	public class Vertical : ExplosionPattern
	{
		public Vertical(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var vLine = VerticalLine(position, activeField).ToArray();
			var chip = activeField.Chips[position];
			var modif = new StartExplosionVertical(position, chip.BaseChip, vLine);
			AddModification(modif, activeField);
		}
	}
}
