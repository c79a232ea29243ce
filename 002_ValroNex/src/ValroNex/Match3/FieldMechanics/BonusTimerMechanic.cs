using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.FieldMechanics
{
	// A waiting bonus (an area bomb's second stage, a bonus pair, a bonus born from a colour
	// bomb) counts its timer down one tick at a time and goes off at zero.
	public class BonusTimerMechanic : FieldMechanic
	{
		public void Process(Field field)
		{
			field.ForEach((point, chip, cell) =>
			{
				if (chip.BonusState != ChipBonusState.Waiting)
					return;
				if (chip.Timer > 0)
					Modify(new DecrementTimer(point), field);
				else if (chip.IsAllowState && cell.IsStopped)
					Modify(new Activate(point), field);
			});
		}
	}
}
