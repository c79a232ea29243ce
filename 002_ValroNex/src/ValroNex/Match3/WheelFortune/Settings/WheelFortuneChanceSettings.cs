/*
 * Holds three lists of element chances, for simple, tutorial and no-lives spins, plus a tutorial
 * move threshold. GetElement picks the list by chance type and returns the first entry of the
 * requested element type. It throws with both types in the message when none matches.
 */
namespace ValroNex.Match3.WheelFortune.Settings
{
    using System;
    using UnityEngine;
    using ValroNex.Match3.WheelFortune.Info;
	using Discord;

	[CreateAssetMenu(fileName = "WheelFortuneChanceSettings", menuName = "ValroNex/Match3/WheelFortuneChanceSettings", order = 1)]
	[InjectableAsset(InjectableScope.Level, "GameDesign/WheelFortuneChanceSettings", AssetBundle = "match3/base")]
	public class WheelFortuneChanceSettings : BaseScriptableObject
	{
		[SerializeField]
		private WheelFortuneChance[] elements;

		[SerializeField]
		private WheelFortuneChance[] noLiveElements;

		[SerializeField]
		private int tutorialTreshold;

		[SerializeField]
		private WheelFortuneChance[] tutorialElements;
		
		public bool ShouldProceedTutor(int moves)
		{
			// The threshold is inclusive: with a threshold of 3, 3 moves returns true and 4
			// returns false.
			return moves <= tutorialTreshold;
		}
		public WheelFortuneChance GetElement(ChanceType chanceType,WheelFortuneElementType type)
		{
			var chances = SelectArray(chanceType);
			var chance = GetElement(chances,type);
			if (chance == null)
			{
				var exceptionText = string.Format("Couldn't find settings for Chance Type = {0} Element Type = {1}", chanceType, type);
				throw new Exception(exceptionText);
			}
			return chance;
		}

		private WheelFortuneChance[] SelectArray(ChanceType type)
		{
			switch(type)
			{
				case ChanceType.Simple:
					return elements;
				case ChanceType.Tutorial:
					return tutorialElements;
				case ChanceType.NoLives:
					return noLiveElements;
				default:
					return null;
			}
		}

		private WheelFortuneChance GetElement(WheelFortuneChance[] chances, WheelFortuneElementType type)
		{
			// Scans in order, so when element types are duplicated the first entry is returned.
			for (var i = 0; i < chances.Length; i++)
			{
				var chance = chances[i];
				if (chance.Type == type)
				{
					return chance;
				}
			}
			return null;
		}
    }
}
