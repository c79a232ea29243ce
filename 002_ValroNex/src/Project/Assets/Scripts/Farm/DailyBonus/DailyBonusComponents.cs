/*
 * Defines the reward record that the daily bonus produces, and a check that separates booster
 * rewards from diamond and empty rewards.
 */
using UnityEngine;
using ValroNex.Farm;
using Discord;
using System;

namespace ValroNex.Farm.DailyBonus
{
	public static class RewardTypeExtensions
	{
		public static bool IsBoosterReward(this RewardType type)
		{
			// Any type other than None or Diamond counts as a booster.
			return type != RewardType.None && type != RewardType.Diamond;
		}
	}

	/// <summary>
	/// The setters are private, so the constructor fixes every value.
	/// </summary>
	public class Reward
	{
		public Rarity Rarity { get; private set; }
		public RewardType Type { get; private set; }
		public int Count { get; private set; }
		public float Chance { get; private set; }

		public Reward(Rarity rarity, RewardType type, int count, float chance)
		{
			this.Rarity = rarity;
			this.Type = type;
			this.Count = count;
			this.Chance = chance;
		}
	}
}
