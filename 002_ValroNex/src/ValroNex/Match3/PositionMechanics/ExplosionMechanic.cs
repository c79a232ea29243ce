/*
 * Detonates activated bonus chips. NeedProcess decides whether a position qualifies. Process then
 * sends it to a pair pattern keyed by both bonus types or to a single pattern keyed by the chip's
 * bonus type. All patterns are built once in the constructor and share its AddModification
 * callback. After each explosion, daily quest events are reported.
 */
using System.Collections.Generic;
using Discord;
using UnityDI;
using UnityEngine;
using ValroNex.DailyQuests;

namespace ValroNex.Match3.PositionMechanics
{
	public class ExplosionMechanic : AbstractPositionMechanic
	{
		/// <summary>
		/// Single-bonus patterns. A bonus type missing here makes the Dictionary indexer in
		/// ExplosionBonus throw KeyNotFoundException.
		/// </summary>
		private Dictionary<ChipBonusType, ExplosionPattern> bonuses;
		/// <summary>
		/// Pair patterns keyed by activated bonus and partner bonus. A CombinationType that is not
		/// found throws KeyNotFoundException in ExplosionCombination.
		/// </summary>
		private Dictionary<CombinationType, ExplosionPattern> combinations;
		
		[Dependency]
		protected DailyQuests.DailyQuestController dailyQuestController;
		
		public ExplosionMechanic(AddModification addModification) : base(addModification)
		{
			// Fills the [Dependency] fields, such as dailyQuestController, before any pattern is
			// built.
			Core.BuildUp(this);
			
			bonuses = new Dictionary<ChipBonusType, ExplosionPattern>
			{
				{ChipBonusType.Horizontal, new Horizontal(AddModification)},
				{ChipBonusType.Vertical, new Vertical(AddModification)},
				{ChipBonusType.AOEStage1, new AOEStage1(AddModification)},
				{ChipBonusType.AOEStage2, new AOEStage2(AddModification)},
				{ChipBonusType.ColorBomb, new ColorBomb(AddModification)},
				{ChipBonusType.Seeker, new Seeker(AddModification)},
				
				{ChipBonusType.AOEComboStage2, new AOEComboStage2(AddModification)},
				{ChipBonusType.BoxWithSeekers, new BoxWithSeekers(AddModification)},
			};
			combinations = new Dictionary<CombinationType, ExplosionPattern>
			{
				{new CombinationType(ChipBonusType.Horizontal, ChipBonusType.Vertical), new TwoLines(AddModification)},

				{new CombinationType(ChipBonusType.Horizontal, ChipBonusType.Horizontal), new TwoLines(AddModification)},

				{new CombinationType(ChipBonusType.Vertical, ChipBonusType.Vertical), new TwoLines(AddModification)},
				{new CombinationType(ChipBonusType.AOEStage1, ChipBonusType.Horizontal), new LineAndBomb(AddModification)},
				{new CombinationType(ChipBonusType.AOEStage1, ChipBonusType.Vertical), new LineAndBomb(AddModification)},

				{new CombinationType(ChipBonusType.AOEStage1, ChipBonusType.AOEStage1), new TwoBombs(AddModification)},

				{new CombinationType(ChipBonusType.ColorBomb, ChipBonusType.None), new ColorBombAndNotBonus(AddModification)},
				{new CombinationType(ChipBonusType.ColorBomb, ChipBonusType.ColorBomb), new TwoColorBombs(AddModification)},
				{new CombinationType(ChipBonusType.ColorBomb, ChipBonusType.Horizontal), new ColorBombAndBonus(AddModification)},
				{new CombinationType(ChipBonusType.ColorBomb, ChipBonusType.Vertical), new ColorBombAndBonus(AddModification)},
				{new CombinationType(ChipBonusType.ColorBomb, ChipBonusType.AOEStage1), new ColorBombAndBonus(AddModification)},

				{new CombinationType(ChipBonusType.Seeker, ChipBonusType.Seeker), new TwoSeekers(AddModification)},
				{new CombinationType(ChipBonusType.Seeker, ChipBonusType.ColorBomb), new ColorBombAndBonus(AddModification)},
				{new CombinationType(ChipBonusType.Seeker, ChipBonusType.Horizontal), new SeekerWithBonus(AddModification)},
				{new CombinationType(ChipBonusType.Seeker, ChipBonusType.Vertical), new SeekerWithBonus(AddModification)},
				{new CombinationType(ChipBonusType.Seeker, ChipBonusType.AOEStage1), new SeekerWithBonus(AddModification)},
				
				{new CombinationType(ChipBonusType.BoxWithSeekers, ChipBonusType.ColorBomb), new ColorBombAndBonus(AddModification)},
			};
		}

		protected override bool NeedProcess(Field activeField, Point position, ProcessInfo info)
		{
			// A position qualifies only when all of these hold: the base check passes, the cell
			// has no blocker, and the chip is an inactive bonus whose activation is allowed. The
			// chip must also be in an allowed state or being dismissed.
			return ShouldProcess(activeField, position, info) && !activeField.Cells[position].HasBlocker &&
				activeField.Chips[position].IsBonus && activeField.Chips[position].BonusState == ChipBonusState.Inactive && activeField.Chips[position].IsBonusActivationAllowed &&
				(activeField.Chips[position].IsAllowState || activeField.Chips[position].State == ChipState.Dismiss);
		}

		protected override void Process(Field activeField, Point position, ProcessInfo info, int? chipsRemoved = null)
		{
			var chip = activeField.Chips[position];
			var combo = chip.ComboChip;
			// A chip with a ComboChip was swapped into another bonus and explodes as a pair;
			// otherwise it explodes alone.
			if (combo != null)
				ExplosionCombination(activeField, position, chip, combo);
			else
				ExplosionBonus(activeField, position, chip);
		}

		void ExplosionCombination(Field activeField, Point position, Chip chip, ComboChip combo)
		{
			var combination = new CombinationType(chip.BonusType, combo.BonusType);
			combinations[combination].Explosion(activeField, position);
			// Only chips without a BirthChip count for quests. A combo counts as one combo event
			// plus two bonus activations, one per bonus.
			if (chip.BirthChip == null)
			{
				dailyQuestController.NotifyEventHappened(DailyQuestEvent.Match3BonusesCombo);
				dailyQuestController.NotifyEventHappened(DailyQuestEvent.ActivateMatch3Bonus);
				dailyQuestController.NotifyEventHappened(DailyQuestEvent.ActivateMatch3Bonus);
			}
		}

		void ExplosionBonus(Field activeField, Point position, Chip chip)
		{
			bonuses[chip.BonusType].Explosion(activeField, position);
			// Stage-two bombs are left behind by AOEStage1 and TwoBombs, whose activation was
			// already counted, so they are skipped.
			if (chip.BirthChip == null && 
				chip.BonusType != ChipBonusType.AOEStage2 && 
				chip.BonusType != ChipBonusType.AOEComboStage2)
				dailyQuestController.NotifyEventHappened(DailyQuestEvent.ActivateMatch3Bonus);
		}
	}
}
