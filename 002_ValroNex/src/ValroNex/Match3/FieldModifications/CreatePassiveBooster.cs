/*
 * Places a passive booster chip as the child of the chip at one position. It then sends that
 * position to the mechanics with booster process info plus chip processing. The animation step
 * spawns the booster view only when the animal index is non-negative.
 */
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.View;

namespace ValroNex.Match3.FieldModifications
{
	public class CreatePassiveBooster : FieldModification
	{
		protected Point boosterPosition;
		protected BaseChip newChip;
		protected BoosterType booster;
		protected int littleAnimalIndex;
		protected int maxBoosterCount;

		public CreatePassiveBooster(Point position, BaseChip newChip, BoosterType booster, int littleAnimalIndex, int maxBoosterCount)
		{
			boosterPosition = position;
			this.newChip = newChip;
			this.littleAnimalIndex = littleAnimalIndex;
			this.maxBoosterCount = maxBoosterCount;
			this.booster = booster;
		}

		public override void UpdateField(PositionMechanicsBox mechanic, Field field)
		{
			field.Chips[boosterPosition].Child = newChip;

			mechanic.ProcessPosition(this, boosterPosition, field, GetProcessInfo());
		}

		protected ProcessInfo GetProcessInfo()
		{
			// Starts from the booster info for this booster type and adds chip processing on top
			// of it.
			var info = ProcessInfo.GetBoosterInfo(false, booster);
			info.AddProcess(ProcessType.Chip);

			return info;
		}

		public override void Animate(ViewController view)
		{
			base.Animate(view);

			// A negative littleAnimalIndex skips the spawn animation, so only the base animation
			// plays.
			if (littleAnimalIndex >= 0)
			{
				view.SpawnPassiveBooster(newChip, boosterPosition, littleAnimalIndex, maxBoosterCount);
			}
		}

		private void PlaySound()
		{
			audioManager.PlaySound("match3_passive_booster_activation");
		}
		
	}
}
