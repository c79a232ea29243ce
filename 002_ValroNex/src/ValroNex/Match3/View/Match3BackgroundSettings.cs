/*
 * Maps a level type and a level number to a background entry name stored in a settings asset. Snow
 * adventure event levels read the event config, and every other type reads the default one. Within
 * a config the first entry with a matching level wins, and a level with no entry falls back to the
 * config's default name.
 */
namespace ValroNex.Match3.View
{
	using UnityEngine;
	using Discord;

	[CreateAssetMenu(fileName = "Match3BackConfig", menuName = "ValroNex/Match3/View/Background Settings")]
	[InjectableAsset(InjectableScope.Level, "View/Match3BackConfig", AssetBundle = "match3/base")]
	public class Match3BackgroundSettings : BaseScriptableObject 
	{
		[SerializeField]
		private LevelTypeConfig defaultConfig;

		[SerializeField]
		private LevelTypeConfig eventConfig;
		
		private LevelTypeConfig GetConfig(LevelType type)
		{
			switch(type)
			{
				case LevelType.SnowAdventureEvent:
					return eventConfig;
			}
			return defaultConfig;
		}

		public string GetBackgroundInfo(LevelType type,int level)
		{
			var backgroundInfo = string.Empty;
			var config = GetConfig(type);
			backgroundInfo = config.GetEntry(level);
			return backgroundInfo;
		}

		[System.Serializable]
		public class LevelTypeConfig
		{
			[SerializeField]
			private string defaultEntryName;

			[SerializeField]
			private Entry[] entries;

			public string GetEntry(int level)
			{
				var entryInfo = string.Empty;
				var have = false;
				// Example: with entries for levels 3 and 7, level 5 finds no match and gets
				// defaultEntryName. The have flag ends the loop at the first match.
				for (var i = 0; i < entries.Length && !have; i++)
				{
					var entry = entries[i];
					if (entry.Level == level)
					{
						entryInfo = entry.EntryName;
						have = true;
					}
				}
				if (!have)
				{
					entryInfo = defaultEntryName;
				}
				return entryInfo;
			}

			[System.Serializable]
			public class Entry
			{
				[SerializeField]
				private int level;

				[SerializeField]
				private string entryName;

				public int Level {
					get {
						return level;
					}
				}

				public string EntryName {
					get {
						return entryName;
					}
				}
			}
		}
	}
}
