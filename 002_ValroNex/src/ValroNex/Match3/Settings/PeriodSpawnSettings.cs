/*
 * Holds serialized spawn settings: a switch and a period for goal-lose drops, plus an ordered list
 * of chip type and bonus pairs, each with its own period. AddItem always records period 0, so any
 * other period can only come from serialized data.
 */
namespace ValroNex.Match3.Settings
{
	using System.Collections.Generic;
	using UnityEngine;

	[System.Serializable]
	public class PeriodSpawnSettings
	{
		[SerializeField]
		private bool goalLoseDropEnabled;

		[SerializeField]
		private int goalLoseDropPeriod;

		[SerializeField]
		private List<Item> items = new List<Item>();

		public bool GoalLoseDropEnabled
		{
			get { return this.goalLoseDropEnabled; }
			set { this.goalLoseDropEnabled = value; }
		}
		
		public int GoalLoseDropPeriod
		{
			get { return this.goalLoseDropPeriod; }
			set { this.goalLoseDropPeriod = value; }
		}

		/// <summary>
		/// Returns the live list rather than a copy, so a caller that adds or removes items changes
		/// these settings directly.
		/// </summary>
		public List<Item> GetItems()
		{
			return this.items;
		}

		public void AddItem(BaseChip chip)
		{
			this.AddItem(chip.Type, chip.BonusType);
		}

		public void AddItem(ChipType chipType, ChipBonusType bonusType)
		{
			this.items.Add(new Item(chipType, bonusType));
		}

		[System.Serializable]
		public class Item
		{
			[SerializeField]
			private ChipType chipType;

			[SerializeField]
			private ChipBonusType bonusType;

			[SerializeField]
			private int period;

			public Item(ChipType chipType, ChipBonusType bonusType, int period = 0)
			{
				this.chipType = chipType;
				this.bonusType = bonusType;
				this.period = period;
			}

			public ChipType ChipType
			{
				get { return this.chipType; }
			}
			
			public ChipBonusType BonusType
			{
				get { return this.bonusType; }
			}
			
			public int Period
			{
				get { return this.period; }
			}
		}
	}
}
