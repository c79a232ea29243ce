/*
 * Applies the color-bomb booster at a position. It attaches the given base chip as the cell chip's
 * child, then runs blocker, chip and tile processing there after the drop animation's first two
 * segments. It also starts the drop animation and sound.
 */
using UnityEngine;

using PositionMechanic = ValroNex.Match3.PositionMechanics.PositionMechanic;
using PositionMechanicsBox = ValroNex.Match3.PositionMechanics.PositionMechanicsBox;
using ProcessInfo = ValroNex.Match3.PositionMechanics.ProcessInfo;
using ProcessType = ValroNex.Match3.PositionMechanics.ProcessType;
using AddDelays = ValroNex.AnimationQueue.AddDelays;
using Boosters = ValroNex.Match3.Boosters;

namespace ValroNex.Match3.FieldModifications
{
	public class ColorBombBoosterApplied : FieldModification
	{
		private Point position;
		/// <summary>
		/// This stays null when the one-argument constructor is used.
		/// </summary>
		private BaseChip newChip;

		public ColorBombBoosterApplied(Point position)
		{
			this.position = position;
		}

		public ColorBombBoosterApplied(Point position, BaseChip chip)
		{
			this.position = position;
			this.newChip = chip;
		}

		Delays Delays {
			get {

				var settings = durations.DropColorBombBooster;
				var values = settings.Durations;
				// The delay equals the lead-in plus the first two animation segments, so at least
				// two durations must be configured.
				var delayValue = settings.Before+values[0]+values[1];
				return new DelaysDecorator(this, delayValue, 0);
			}
		}

		public override void UpdateField(PositionMechanicsBox mechanic, Field field)
		{
			// The chip's child is set to the stored chip before the position is processed.
			field.Chips[position].Child = newChip;
			mechanic.ProcessPosition(Delays, position, field, GetProcessInfo(), null);
		}

		ProcessInfo GetProcessInfo()
		{
			var result = ProcessInfo.GetBoosterInfo(
				false, ValroNex.Match3.Boosters.Info.BoosterType.ColorBomb);
			result.AddProcess(
				new [] 
				{
					ProcessType.Blocker,
					ProcessType.Chip,
					ProcessType.Tile
				});
			return result;
		}

		public override void Animate(View.ViewController view)
		{
			view.DropColorBomb(position, ChooseSide(position))
				.OnStart(PlaySound);
		}

		void PlaySound()
		{
			audioManager.PlaySound("booster_color_bomb");
		}

		bool ChooseSide(Point point)
		{
			// True only for columns right of the middle. For example, with SizeY 9, columns 5 to 8
			// give true, while column 4 gives false.
			return point.y > Field.SizeY / 2;
		}
	}
}
