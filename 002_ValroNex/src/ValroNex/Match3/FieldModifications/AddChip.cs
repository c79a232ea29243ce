/*
 * Puts a chip into a cell with no animation, and adds its barrier view when the chip has a
 * barrier.
 */
namespace ValroNex.Match3.FieldModifications
{
	public class AddChip : FieldModification
	{
		public AddChip(Point position, Chip chip)
		{
			this.position = position;
			this.chip = chip;
		}

		public override void Modify(Field field, PositionMechanics.PositionMechanicsBox mechanic)
		{
			field.Chips[position] = chip;
			viewController.AddChipSilently(position, chip.BaseChip);
			if (chip.HasBarrier) {
				viewController.AddBarrierToChip(position, chip.Barrier);
			}
		}

		protected override string GetNotifyMessage()
		{
			// The notify message describes the position and the chip's base chip.
			return GetChipInfo(position, chip.BaseChip);
		}

		private Point position;
		private Chip chip;
	}
}
