/*
 * Collects what is placed on a level before play: initial chips, drop items, hidden objects,
 * special chips, obstacles, a surprise box, period spawns and per-cell move triggers. Serialized
 * lists are exposed as read-only views or freshly built arrays, so runtime code reads wrapped
 * values rather than the editor lists. Clone builds a new instance item by item, and Equals
 * compares four of the lists in order.
 */
namespace ValroNex.Match3.Settings
{
	using System.Collections.Generic;
	using System.Linq;
	using ValroNex.Match3.PositionMechanics.HiddenObjects;
	using ValroNex.Utils;
	using UnityEngine;

	[System.Serializable]
	public class PremadeSettings : Premade, System.ICloneable
	{
		[SerializeField]
		private bool affectedByWind;

		[SerializeField]
		public List<BaseChip> firstSpawningChips = new List<BaseChip>();
		
		[SerializeField]
		public List<DropItemImpl> dropItems = new List<DropItemImpl>();

		[SerializeField]
		public List<HiddenObjectSettings> hiddenObjects = new List<HiddenObjectSettings>();
		
		[SerializeField]
		public List<SpecialChipImpl> specialChips = new List<SpecialChipImpl>();
		
		[SerializeField]
		public List<ObstacleSettings> obstacles = new List<ObstacleSettings>();

		[SerializeField]
		public SurpriseBoxSettings surpriseBox = new SurpriseBoxSettings();

		[SerializeField]
		public PeriodSpawnSettings periodSettings = new PeriodSpawnSettings();
		
		[SerializeField]
		public TriggerSettings triggerSettings = new TriggerSettings();

		/// <summary>
		/// Wraps each stored BaseChip in a new Chip on every read, so repeated reads allocate
		/// distinct Chip objects in the serialized order.
		/// </summary>
		public ReadOnlyArray<Chip> FirstSpawningChips
		{
			get
			{
				List<Chip> collection = new List<Chip>();
				for (int i = 0; i < this.firstSpawningChips.Count; i++)
				{
					collection.Add(new Chip(this.firstSpawningChips[i]));
				}
				return ReadOnlyArray<Chip>.Create(collection);
			}
		}

		public ReadOnlyArray<DropItem> DropItems
		{
			get { return ReadOnlyArray<DropItem>.Create(this.dropItems); }
		}

		public ReadOnlyArray<HiddenObjectSettings> HiddenObjects
		{
			get { return ReadOnlyArray<HiddenObjectSettings>.Create(this.hiddenObjects); }
		}

		public ReadOnlyArray<SpecialChip> SpecialChips
		{
			get { return ReadOnlyArray<SpecialChip>.Create(this.specialChips); }
		}

		/// <summary>
		/// Builds a new Obstacle per settings entry on each call; an empty list yields an empty
		/// array, not null.
		/// </summary>
		public Obstacle[] GetObstacles()
		{
			int itemsCount = this.obstacles.Count;
			Obstacle[] result = new Obstacle[itemsCount];

			for (int i = 0; i < itemsCount; i++)
			{
				ObstacleSettings settings = this.obstacles[i];
				result[i] = new Obstacle(settings);
			}

			return result;
		}

		public SurpriseBoxSettings GetSurpriseBoxSettings()
		{
			return this.surpriseBox;
		}

		public PeriodSpawnSettings GetPeriodSpawnSettings()
		{
			return this.periodSettings;
		}

		public PremadeSettings clone
		{
			get { return (PremadeSettings) this.Clone(); }
		}
		
		/// <summary>
		/// Chips, drop items and special chips are cloned one element at a time through their clone
		/// properties, while hidden objects and obstacles get only a new list holding the same
		/// elements. The surprise box, period spawn and trigger settings are shared with the source.
		/// </summary>
		public object Clone()
		{
			PremadeSettings clone = new PremadeSettings();

			List<BaseChip> newInitialChips = new List<BaseChip>();
			foreach (BaseChip baseChip in this.firstSpawningChips)
			{
				newInitialChips.Add(baseChip.clone);
			}
			clone.firstSpawningChips = newInitialChips;
			
			List<DropItemImpl> newDropItems = new List<DropItemImpl>();
			foreach (DropItemImpl dropItem in this.dropItems)
			{
				newDropItems.Add(dropItem.clone);
			}
			clone.dropItems = newDropItems;
			
			clone.hiddenObjects = new List<HiddenObjectSettings>(this.hiddenObjects);
			
			List<SpecialChipImpl> newSpecialChips = new List<SpecialChipImpl>();
			foreach (SpecialChipImpl chip in this.specialChips)
			{
				newSpecialChips.Add(chip.clone);
			}
			clone.specialChips = newSpecialChips;

			clone.obstacles = new List<ObstacleSettings>(this.obstacles);
			clone.surpriseBox = this.surpriseBox;
			clone.periodSettings = this.periodSettings;
			clone.triggerSettings = this.triggerSettings;
			clone.affectedByWind = this.affectedByWind;

			return clone;
		}

		/// <summary>
		/// The lists must match element by element and in the same order, using each element's own
		/// Equals; a null or non-PremadeSettings argument gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			PremadeSettings settings = obj as PremadeSettings;
			if (settings != null)
			{
				return this.firstSpawningChips.SequenceEqual(settings.firstSpawningChips) && 
					this.dropItems.SequenceEqual(settings.dropItems) &&
					this.hiddenObjects.SequenceEqual(settings.hiddenObjects) &&
					this.specialChips.SequenceEqual(settings.specialChips);
			}

			return false;
		}
		
		public bool AffectedByWind
		{
			get { return this.affectedByWind; }
		}
		
		/// <summary>
		/// TriggerSettings is itself a MoveTimerConfig, so the stored trigger object is returned as
		/// is.
		/// </summary>
		public MoveTimerConfig GetMoveTimerConfig()
		{
			return this.triggerSettings;
		}
	}
}
