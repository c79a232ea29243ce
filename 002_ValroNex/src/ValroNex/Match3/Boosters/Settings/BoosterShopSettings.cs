/*
 * Holds serialized simple and complex booster packs and the unlock level. Packs are looked up by
 * pack type or by a booster they contain. Lookups scan the arrays in order and throw an Exception
 * when nothing matches.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityEngine;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.BoostersPack;

namespace ValroNex.Match3.Boosters.Settings
{
	[CreateAssetMenu(fileName = "BoosterShopSettings", menuName = "ValroNex/Match3/BoosterShopSettings", order = 1)]
	[InjectableAsset(InjectableScope.Global, "GameDesign/BoosterShopSettings", AssetBundle = "match3/base")]
	public class BoosterShopSettings : BaseScriptableObject
	{
		[SerializeField] 
		private BoosterPack[] boosterSimplePacks;
		[SerializeField] 
		private BoosterPack[] boosterComplexPacks;
		[SerializeField] 
		private int unlockLevel;

		public int UnlockLevel 
		{ 
			get { return unlockLevel; } 
		}

		public BoosterPack[] GetBoosterSimplePackList()
		{
			var simplePacks = new List<BoosterPack>();
			foreach (var pack in boosterSimplePacks)
			{
				// A pack whose first booster is None is left out. Every simple pack must hold at
				// least one booster entry for this index to work.
				if (pack.Boosters[0].Type == default(BoosterType))
				{
					continue;
				}
				simplePacks.Add(pack);
			}
			return simplePacks.ToArray();
		}

		public BoosterPack GetBoosterPack(BoosterPackType type)
		{
			// Complex packs are searched before simple ones, so a complex pack wins when both
			// share a type.
			foreach (var pack in boosterComplexPacks)
			{
				if (pack.Type == type)
				{
					return pack;
				}
			}

			foreach (var pack in boosterSimplePacks)
			{
				if (pack.Type == type)
				{
					return pack;
				}
			}

			throw new Exception("Can not find settings of the booster complex pack '" + type.ToString() + "'");
		}
		
		public BoosterPackType GetBoosterSimplePackType(BoosterType type)
		{
			// Returns the first simple pack that holds the booster anywhere in its list. Complex
			// packs are not searched.
			foreach (var pack in boosterSimplePacks)
			{
				foreach (var booster in pack.Boosters)
				{
					if (booster.Type == type)
					{
						return pack.Type;
					}
				}
			}
			throw new Exception("Can not find settings of the booster simple pack '" + type.ToString() + "'");
		}
	}
}
