/*
 * Maps a level type and level number to a difficulty, taking the first matching entry in list
 * order.
 */
using System;
using System.Collections.Generic;
using ValroNex.Match3;
using UnityEngine;

namespace ValroNex
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/DifficultyConfiguration", AssetBundle = "farm/base_db")]
    public class DifficultyConfiguration : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public LevelType Type = LevelType.Default;
            public int Level;
            public DifficultyLevel Difficulty;
        }

        [SerializeField]
        private List<Entry> levels = new List<Entry>();

        public DifficultyLevel this[LevelType type, int level]
        {
            get
            {
                var entry = levels.Find(x => x.Type == type && x.Level == level);
                // A level with no entry gets default(DifficultyLevel), the enum's value 0, rather
                // than an error.
                return entry != null ? entry.Difficulty : default(DifficultyLevel);
            }
        }

        public DifficultyLevel this[Match3Level level]
        {
            // Match3Level lookups always use the Default level type with the level's Index.
            get { return this[LevelType.Default, level.Index]; }
        }
    }
}
