/*
 * Stores a level's move limit, simple goal and extra goal as serialized public fields, each with a
 * read-only property. Clone is a memberwise copy of these int fields, and Equals compares all
 * three counts.
 */
using System;

using UnityEngine;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class ConditionsSettings : Conditions, ICloneable {

		[SerializeField]
		public int movesCount;

		[SerializeField]
		public int simpleGoal;

		[SerializeField]
		public int extraGoal;

		/// <summary>
		/// With the defaults, a level has 10 moves, a simple goal of 10 and no extra goal.
		/// </summary>
		public ConditionsSettings(int movesCount = 10, int simpleGoal = 10, int extraGoal = 0) {
			this.movesCount = movesCount;
			this.simpleGoal = simpleGoal;
			this.extraGoal = extraGoal;
		}

		public int MovesCount {
			get { return this.movesCount; }
		}

		public int SimpleGoal {
			get { return this.simpleGoal; }
		}

		public int ExtraGoal {
			get { return this.extraGoal; }
		}

		public ConditionsSettings clone {
			get {
				return this.Clone() as ConditionsSettings;
			}
		}

		public object Clone() {
			return this.MemberwiseClone();
		}

		public override bool Equals(object obj) {
			ConditionsSettings settings = obj as ConditionsSettings;
			if(settings != null) {
				return this.movesCount == settings.movesCount
					&& this.simpleGoal == settings.simpleGoal
					&& this.extraGoal == settings.extraGoal;
			}
			return false;
		}
	}
}
