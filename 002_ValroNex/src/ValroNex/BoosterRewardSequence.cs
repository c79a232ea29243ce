/*
 * Holds an editable list of booster rewards, each naming a booster type, a count and the level
 * after which it is given, and is loaded as a shared asset from an asset bundle.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Match3.Boosters.Info;
using UnityEngine;

namespace ValroNex
{
	[InjectableAsset(Scope = InjectableScope.Shared, AssetBundle = "farm/base_db", Path = "Wishes/BoosterRewards")]
	[CreateAssetMenu(fileName = "BoosterRewards", menuName = "ValroNex/Rewards/BoosterRewards", order = 500)]
	public class BoosterRewardSequence : ScriptableObject
	{
		[SerializeField]
		private List<Item> items = new List<Item>();

		public int RewardNotificationLevel = 12;

		/// <summary>
		/// List.Find returns the first matching item, or null when none matches, so callers must
		/// check the result.
		/// </summary>
		public Item GetItemForLevel(int level)
		{
			return items.Find(x => x.LevelGiveAfter == level);
		}

		public Item GetItemForType(BoosterType type)
		{
			return items.Find(x => x.BoosterType == type);
		}

		[Serializable]
		public class Item
		{
			public int LevelGiveAfter;
			public BoosterType BoosterType;
			public int Number;
		}
	}
}
