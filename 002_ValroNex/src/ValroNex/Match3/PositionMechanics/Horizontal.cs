/*
 * Explodes a horizontal bonus by queueing one modification with the one-wide line through its
 * position, minus the position.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	public class Horizontal : ExplosionPattern
	{
		public Horizontal(AddModification AddModification) : base(AddModification)
		{
		}

		public override void Explosion(Field activeField, Point position)
		{
			var hLine = HorizontalLine(position, activeField);
			FieldModification modif = new StartExplosionHorizontal(position, hLine);
			AddModification(modif, activeField);
		}
	}
}
