using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
	// A hit on a chip held in a barrier (ice) breaks one layer of the barrier instead of the chip.
	public class BarrierMechanic : AbstractPositionMechanic
	{
		public BarrierMechanic(AddModification addModification) : base(addModification)
		{
		}

		protected override bool NeedProcess(Field activeField, Point position, ProcessInfo info)
		{
			return ShouldProcess(activeField, position, info) && !activeField.Cells[position].HasBlocker
				&& activeField.Chips[position].CanExplodeBarrier;
		}

		protected override void Process(Field activeField, Point position, ProcessInfo info, int? chipsRemoved = null)
		{
			info.CommitProcess(TypeToProcess);
			AddModification(new BreakBarrier(position), activeField);
		}
	}
}
