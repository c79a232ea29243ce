/*
 * Game-wide tuning asset for the match-3 mode. It covers lives and their pricing, coin values,
 * danger and cascade thresholds, mechanic delays, booster prompts, and per-level display and
 * restriction lists. Values are set in the inspector and read through getters. A few methods turn
 * these values into decisions for a given level or attempt count. Delays set in seconds are
 * converted to ticks using defaultTickCount.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using ValroNex.Utils;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Settings {
	[CreateAssetMenu(fileName = "Match3Settings", menuName = "ValroNex/Match3/Settings", order = 0)]
	[Discord.InjectableAsset(Discord.InjectableScope.Game, "GameDesign/Match3Settings", AssetBundle = "match3/base")]
	public class Match3Settings : BaseScriptableObject {

		[SerializeField]
		private int maxLives;

		[SerializeField]
		private int lifePrice;

		[SerializeField]
		private int restoreLifeTime;

		[SerializeField]
		private int defaultLives;

		[SerializeField]
		private int freeRefillLiveLevel;

		[SerializeField]
		private int coinsForExtraMove;

		[SerializeField]
		private int rewardCoinDivider;

		public int maxProceedLevel;

		/// <summary>
		/// How many ticks there are after 1 second
		/// </summary>
		[SerializeField]
		private int defaultTickCount = 10;

		#region Danger Settings
		[Header("Danger Settings")]
		[SerializeField]
		private int dangerMovesThreshold;
		#endregion

		#region Cascade Counter Settings
		[Header("Cascade Counter Settings")]
		[SerializeField]
		private int averageCascadeSize;

		[SerializeField]
		private int hugeCascadeSize;
		#endregion

		#region Road Mechanic Settings
		[Header("Road Mechanic Settings")]
		[SerializeField, Tooltip("Time Road Mechanic waits for locking player's input")]
		private float roadsDelay;
		#endregion

		#region Wind Mechanic Settings
		[Header("Wind Mechanic Settings")]
		[SerializeField, Tooltip("Time Wind Mechanic waits for locking player's input")]
		private float windDelay;
		#endregion

		#region Booster Prompt
		[Header("Booster Prompt")]
		[SerializeField]
		private bool boosterPromptEnabled;

		[SerializeField]
		private int boosterPromptAttemptsInterval;

		[SerializeField]
		private BoosterType retryBooster;

		[SerializeField]
		private int[] infiniteLivesLevels;

		[SerializeField]
		private int[] dontShowGoalList;

		[SerializeField]
		private int[] dontShowRewardList;
		#endregion

		#region Passive Booster Restriction
		[Header("Passive Booster Restriction")]
		[SerializeField]
		private List<LevelTriggerBlockPair> boosterRestrictions = new List<LevelTriggerBlockPair>();

		/// <summary>
		/// Links a level number to a block string; pairs with an empty block are ignored when
		/// restrictions are checked.
		/// </summary>
		[Serializable]
		private class LevelTriggerBlockPair {

			[SerializeField]
			private int level;

			[SerializeField]
			private string block;

			public int Level {
				get { return level; }
			}

			public string Block {
				get { return block; }
			}
		}
		#endregion Passive Booster Restriction

		public int MaxLifes {
			get { return maxLives; }
		}

		public int LifePrice {
			get { return lifePrice; }
		}

		public int RestoredTime {
			get { return restoreLifeTime; }
		}

		public int DefaultLives {
			get { return defaultLives; }
		}

		public int FreeRefillLiveLevel {
			get { return freeRefillLiveLevel; }
		}

		/// <summary>
		/// Levels up to and including FreeRefillLiveLevel refill for free; with a value of 5, level
		/// 5 costs 0 and level 6 costs LifePrice.
		/// </summary>
		public int GetLiveRefillPrice(int level) {
			if (level <= FreeRefillLiveLevel) {
				return 0;
			}

			return LifePrice;
		}

		public int CoinsForExtraMove {
			get { return coinsForExtraMove; }
		}

		public int RewardCoinDivider {
			get { return rewardCoinDivider; }
		}

		public int DangerMovesThreshold {
			get { return dangerMovesThreshold; }
		}

		public int AverageCascadeSize {
			get { return averageCascadeSize; }
		}

		public int HugeCascadeSize {
			get { return hugeCascadeSize; }
		}

		/// <summary>
		/// The cast truncates: 0.25 seconds at 10 ticks per second gives 2.5, which becomes 2
		/// ticks.
		/// </summary>
		public int RoadsDelayTicks {
			get {
				return (int)(roadsDelay * defaultTickCount);
			}
		}

		/// <summary>
		/// Same conversion as RoadsDelayTicks, applied to windDelay.
		/// </summary>
		public int WindDelayTicks {
			get {
				return (int)(windDelay * defaultTickCount);
			}
		}

		public int BoosterPromptAttemptsInterval {
			get { return boosterPromptAttemptsInterval; }
		}

		public BoosterType RetryBooster {
			get { return retryBooster; }
		}

		public int[] InfiniteLivesLevels {
			get { return infiniteLivesLevels; }
		}

		/// <summary>
		/// True when levelIndex appears in infiniteLivesLevels.
		/// </summary>
		public bool ShouldLeaveLive(int levelIndex) {
			return infiniteLivesLevels.Any(x => x == levelIndex);
		}

		/// <summary>
		/// With an interval of 3, attempts 0, 3 and 6 prompt; an interval of 0 throws
		/// DivideByZeroException, but only when prompts are enabled, because the &amp;&amp; skips
		/// the modulus otherwise.
		/// </summary>
		public bool ShouldPromptBooster(int attempts) {
			return boosterPromptEnabled &&
				attempts % boosterPromptAttemptsInterval == 0;
		}

		/// <summary>
		/// Stops at the first pair for this level that has a non-empty block and writes that block
		/// out; block is left unchanged when nothing matches.
		/// </summary>
		public bool HasPassiveBoosterRestriction(int level, ref string block) {
			bool hasRestriction = false;

			for (int i = 0; i < boosterRestrictions.Count && !hasRestriction; i++) {
				LevelTriggerBlockPair pair = boosterRestrictions[i];
				if (pair.Level == level && !string.IsNullOrEmpty(pair.Block)) {
					block = pair.Block;
					hasRestriction = true;
				}
			}

			return hasRestriction;
		}

		/// <summary>
		/// Returns false for any level listed in dontShowGoalList, and true otherwise.
		/// </summary>
		public bool ShowGoalList(int level) {
			for (int i = 0; i < dontShowGoalList.Length; ++i) {
				if (dontShowGoalList[i] == level) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns false for any level listed in dontShowRewardList, and true otherwise.
		/// </summary>
		public bool ShowReward(int level) {
			for (int i = 0; i < dontShowRewardList.Length; ++i) {
				if (dontShowRewardList[i] == level) {
					return false;
				}
			}
			return true;
		}
	}
}
