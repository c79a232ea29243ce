/*
 * Bundles one stage: field layout, premade content, win conditions, boosters, difficulty values
 * and a gravity display flag. Clone delegates to Fill, while Equals compares only field, premade
 * and conditions. ExtraGoals counts every source of extra goals across the field, the premade data
 * and the conditions.
 */
namespace ValroNex.Match3.Settings
{
	using ValroNex.Match3.PositionMechanics.HiddenObjects;
	using UnityEngine;

	[System.Serializable]
	public class StageSettings : Stage, System.ICloneable
	{
		[SerializeField]
		public bool showGravity;
		
		[SerializeField]
		public FieldSettings field = new FieldSettings();

		[SerializeField]
		public PremadeSettings premade = new PremadeSettings();

		[SerializeField]
		public ConditionsSettings conditions = new ConditionsSettings(10, 10, 0);

		[SerializeField]
		public BoostersSettings boosters = new BoostersSettings();

		[SerializeField]
		public int difficulty = 1;

		[SerializeField]
		public int difficultyWithBoosters = 1;

		public Point Size
		{
			get { return this.BaseField.Size; }
		}

		public Field BaseField
		{
			get { return this.field; }
		}

		public Premade Premade
		{
			get { return this.premade; }
		}

		public Conditions Conditions
		{
			get { return this.conditions; }
		}

		public Boosters Boosters
		{
			get { return this.boosters; }
		}

		public int Difficulty
		{
			get { return this.difficulty; }
		}

		public int DifficultyWithBoosters
		{
			get { return this.difficultyWithBoosters; }
		}

		public bool ShowGravity => this.showGravity;

		public StageSettings clone
		{
			get { return this.Clone() as StageSettings; }
		}

		public object Clone()
		{
			var instance = new StageSettings();
			Fill(instance);
			instance.showGravity = this.showGravity;
			instance.difficultyWithBoosters = this.difficultyWithBoosters;
			return instance;
		}

		/// <summary>
		/// Writes copies into an existing target, so one instance can be refilled in place. The
		/// target's showGravity and difficultyWithBoosters are left as they were.
		/// </summary>
		public void Fill(StageSettings target)
		{
			target.field = this.field.Clone();
			target.premade = this.premade.clone;
			target.conditions = this.conditions.clone;
			target.boosters = this.boosters.clone;
			target.difficulty = this.difficulty;
		}

		public override bool Equals(object obj)
		{
			StageSettings settings = obj as StageSettings;
			if (settings != null)
			{
				return
					this.field.Equals(settings.field) &&
					this.premade.Equals(settings.premade) &&
					this.conditions.Equals(settings.conditions);
			}

			return false;
		}

		public virtual int SimpleGoals
		{
			get { return this.conditions.SimpleGoal; }
		}

		/// <summary>
		/// Sums field chips of type DropItem or ExtraGoal, every premade drop item and hidden
		/// object, the conditions' ExtraGoal, and surprise box actions of the three goal types. For
		/// example, 2 field drop items, 1 hidden object, ExtraGoal 3 and 1 ExtraGoal action give 7.
		/// </summary>
		public virtual int ExtraGoals
		{
			get
			{
				var result = 0;
				field.Chips.ForEach(chip =>
				{
					if (chip.Type == ChipType.DropItem || chip.Type == ChipType.ExtraGoal)
					{
						++result;
					}
				});

				result += premade.dropItems.Count;
				result += premade.hiddenObjects.Count;
				result += Conditions.ExtraGoal;

				var items = premade.surpriseBox.actions;
				for (int i = 0; i < items.Count; i++)
				{
					var settings = items[i];
					switch (settings.type)
					{
						case SurpriseBoxActionType.DropItem:
						case SurpriseBoxActionType.ExtraGoal:
						case SurpriseBoxActionType.BlockedExtraGoal:
							result++;
							break;
					}
				}

				return result;
			}
		}
		
		public virtual int Moves
		{
			get { return this.conditions.MovesCount; }
		}
	}
}
