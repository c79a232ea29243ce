/*
 * Holds the passive and active boosters selected for a level. It exposes them as read-only arrays,
 * ordered by the global booster lists from BoosterTypes. Each array is built on first access and
 * then cached, so later edits to the public lists do not appear in an array already built. Clone
 * copies both lists into new lists and leaves the caches empty, so the copy builds its own arrays.
 */
using System;
using System.Collections.Generic;

using ValroNex.Utils;
using ValroNex.Extensions;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Settings {
	[Serializable]
	public class BoostersSettings : Boosters, ICloneable {

		public List<BoosterType> passiveBoosters = new List<BoosterType>();

		public List<BoosterType> activeBoosters = new List<BoosterType>();

		private ReadOnlyArray<BoosterType> cachedPassiveBoosters;

		private ReadOnlyArray<BoosterType> cachedActiveBoosters;

		public BoostersSettings clone {
			get {
				return this.Clone() as BoostersSettings;
			}
		}

		public object Clone() {
			BoostersSettings settings = new BoostersSettings();

			var passive = new List<BoosterType>();
			passive.AddRange(passiveBoosters);
			settings.passiveBoosters = passive;

			var active = new List<BoosterType>();
			active.AddRange(activeBoosters);
			settings.activeBoosters = active;

			return settings;
		}

		public ReadOnlyArray<BoosterType> PassiveBoosters {
			get {
				if (cachedPassiveBoosters == null) {
					cachedPassiveBoosters = ReadOnlyArray<BoosterType>.Create(SortPassiveBoosters());
				}

				return cachedPassiveBoosters;
			}
		}

		public ReadOnlyArray<BoosterType> ActiveBoosters {
			get {
				if(cachedActiveBoosters==null) {
					cachedActiveBoosters = ReadOnlyArray<BoosterType>.Create(SortActiveBoosters());
				}

				return cachedActiveBoosters;
			}
		}

		/// <summary>
		/// The result takes its order from BoosterTypes.GetPassiveBoosters, not from the selection;
		/// selected types missing from that global list are dropped.
		/// </summary>
		private List<BoosterType> SortPassiveBoosters() {
			var sortedBoosters = new List<BoosterType>();
			var allPassiveBoosters = BoosterTypes.GetPassiveBoosters();

			foreach (var booster in allPassiveBoosters) {
				if (passiveBoosters.Contains(booster)) {
					sortedBoosters.Add(booster);
				}
			}

			return sortedBoosters;
		}

		/// <summary>
		/// Same filtering as the passive version, against the global active booster list.
		/// </summary>
		private List<BoosterType> SortActiveBoosters() {
			var sortedBoosters = new List<BoosterType>();
			var allActiveBoosters = BoosterTypes.GetActiveBoosters();

			foreach (var booster in allActiveBoosters) {
				if (activeBoosters.Contains(booster)) {
					sortedBoosters.Add(booster);
				}
			}

			return sortedBoosters;
		}

	}
}
