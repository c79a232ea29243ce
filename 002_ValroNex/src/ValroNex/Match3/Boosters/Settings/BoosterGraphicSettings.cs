/*
 * Holds the sprite for each booster type as a serialized array. After Unity deserializes the
 * asset, the array is copied into a dictionary used for lookups. A pack sprite is found by
 * converting the pack type with ToBooster and looking up that booster's sprite.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityEngine;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.BoostersPack;

namespace ValroNex.Match3.Boosters.Settings
{
	[CreateAssetMenu(fileName = "BoosterGraphicSettings", menuName = "ValroNex/Match3/BoosterGraphicSettings", order = 1)]
	[InjectableAsset(InjectableScope.Global, "View/BoosterGraphicSettings", AssetBundle = "match3/base")]
	public class BoosterGraphicSettings : BaseScriptableObject, ISerializationCallbackReceiver
	{
		[SerializeField] [OneLineProperty]
		private Booster[] boosters;

		private Dictionary<BoosterType, Sprite> boosterSprites = new Dictionary<BoosterType, Sprite>();

		public Sprite GetBoosterSprite(BoosterType type)
		{
			// Throws KeyNotFoundException for a type that has no entry in the array.
			return boosterSprites[type];
		}

		public Sprite GetBoosterPackSprite(BoosterPackType type)
		{
			var booster = type.ToBooster();
			return GetBoosterSprite(booster);
		}

		public void OnAfterDeserialize()
		{
			// Clearing first stops a repeated deserialization from adding keys twice. A type
			// listed twice in the array still makes Add throw.
			boosterSprites.Clear();
			for (int i = 0; i < boosters.Length; i++) 
			{
				var booster = boosters[i];
				// Only after this loop has run can GetBoosterSprite find any type.
				boosterSprites.Add(booster.Type, booster.Sprite);
			}
		}

		public void OnBeforeSerialize()
		{
			/* Nothing to do */
		}

		[Serializable]
		public class Booster
		{
			[SerializeField]
			private BoosterType type;
			public BoosterType Type 
			{
				get { return type; }
			}

			[SerializeField]
			private Sprite sprite;
			public Sprite Sprite 
			{
				get { return sprite; }
			}
		}
	}
}
