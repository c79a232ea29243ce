/*
 * Moves the chip to the target cell at once and empties the entrance. The chip stays in Fall until
 * the view's teleport animation ends and sets FallEnd, which lets it land or fall on.
 */
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
	// Moves a chip through a teleport; like a fall, it lands in FallEnd.
	public class TeleportChip : FieldModification
	{
		private Point from;
		private Point to;

		public TeleportChip(Point from, Point to)
		{
			this.from = from;
			this.to = to;
		}

		public override void UpdateField(PositionMechanicsBox mechanics, Field field)
		{
			field.Chips[to] = field.Chips[from];
			field.Chips[to].State = ChipState.Fall;
			field.SetDefaultChip(from);
		}

		public override void Animate(ViewController view)
		{
			view.TeleportChip(from, to).OnFinish(() => { Field.Chips[to].State = ChipState.FallEnd; });
		}
	}
}
