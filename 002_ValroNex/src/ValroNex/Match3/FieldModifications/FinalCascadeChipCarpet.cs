/*
 * Clears the board at level end. Every non-empty chip in an allowed state is dismissed silently,
 * then jumps out with the final-cascade sound, and chips in other states only log a warning.
 * Animate starts the level-complete view later than this modification's own delay.
 */
using System;
using Discord;
using ValroNex.AnimationQueue;
using ValroNex.Match3.PositionMechanics;
using ValroNex.Match3.View;
using ValroNex.Wishes;
using UnityDI;

namespace ValroNex.Match3.FieldModifications
{
	public class FinalCascadeChipCarpet : FieldModification
	{
		
		public FinalCascadeChipCarpet() : base()
		{

		}

		public override void UpdateField(PositionMechanicsBox mechanic, Field field)
		{
			field.ForEach( (point, chip, cell) =>
			{
				if (chip.Type != ChipType.None)
				{

					if(chip.IsAllowState)
					{
						viewController.DismissChipSilently(point, AddDelays).OnStart(() =>
						{
							viewController.JumpOutField(chip.BaseChip, point, IgnoreDelays);
						}).OnStart(PlaySound);
					}
					else
					{
						Log.Warning("Final Cascade Carpet. Point = {0}, ChipType = {1}, State = {2}", point, chip.Type, chip.State);
					}
				}
			});
		}

		/// <summary>
		/// Built anew on each read, it adds half the jump-out duration to this modification's
		/// Before, which the decorator reads live.
		/// </summary>
		Delays ViewDelays { get { return new DelaysDecorator(this, durations.JumpOutFromField.Duration/2f, 0f); } }

		public override void Animate (ViewController view)
		{
			view.LevelComplete(ViewDelays.AddDelays);
		}

		void PlaySound()
		{
			audioManager.PlaySound("match3_finalCascade_simple", true, null);
		}
		
	}
}
