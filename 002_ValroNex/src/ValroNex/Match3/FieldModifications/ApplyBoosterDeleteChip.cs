/*
 * Applies the shovel booster to one position. It lets the chip there be removed by an explosion,
 * then runs blocker, chip and tile processing on that position. It starts the shovel animation and
 * sound from the side of the board the position lies on.
 */
using UnityEngine;

using PositionMechanic = ValroNex.Match3.PositionMechanics.PositionMechanic;
using PositionMechanicsBox = ValroNex.Match3.PositionMechanics.PositionMechanicsBox;
using AddDelays = ValroNex.AnimationQueue.AddDelays;
using Boosters = ValroNex.Match3.Boosters;
using ValroNex.Match3.PositionMechanics;

namespace ValroNex.Match3.FieldModifications
{
	public class ApplyBoosterDeleteChip : FieldModification
	{
		private Point position;

		public ApplyBoosterDeleteChip(Point position)
		{
			this.position = position;
		}

		Delays Delays {
			get {
				var settings = durations.ShovelDeleteChipBooster;
				// The processing is delayed until the shovel animation's lead-in and first three
				// segments are over. This needs at least three configured durations.
				var delayValue = settings.Before+settings.Durations[0]+settings.Durations[1]+settings.Durations[2];
				return new DelaysDecorator(this, delayValue, 0);
			}
		}

		public override void UpdateField(PositionMechanicsBox mechanic, Field field)
		{
			// The chip is flagged for explosion removal before the position is processed.
			field.Chips[position].AllowRemoveByExplosion();
			mechanic.ProcessPosition(Delays, position, field, GetProcessInfo(), null);
		}

		ProcessInfo GetProcessInfo()
		{
			var result = ProcessInfo.GetBoosterInfo(
				false, ValroNex.Match3.Boosters.Info.BoosterType.DeleteChip);
			result.AddProcess(
				new [] 
				{
					ProcessType.Blocker,
					ProcessType.Chip,
					ProcessType.Tile
				});
			// Blocker damage is raised to at least the blocker's current value. For example, if
			// the booster info gives 1 and the blocker holds 3, the damage becomes 3, so one
			// application clears the blocker.
			result.BlockerDamage = 
				UnityEngine.Mathf.Max(Field.Cells[position].Blocker.Value, result.BlockerDamage);

			return result;
		}

		public override void Animate(View.ViewController view)
		{
			view.ShovelDeleteChip(position, ChooseSide(position))
				.OnStart(PlaySound);
		}
		void PlaySound()
		{
			audioManager.PlaySound("booster_shovel");
		}

		bool ChooseSide(Point point)
		{
			// True for columns in the left half. For example, with SizeY 9, 9/2 is 4, so columns 0
			// to 3 give true.
			return point.y < Field.SizeY / 2;
		}
	}
}
