/*
 * Serializable record pairing a level number with a DifficultyLevel, filled in through Unity
 * serialization; both values are private fields read through getter-only properties.
 */
using UnityEngine;
using System;

namespace ValroNex.Match3.Settings
{
    [Serializable]
    public class LevelDifficultyData
    {
        [SerializeField]
        private int level;

        [SerializeField]
        private DifficultyLevel difficulty;

        public int Level
        {
            get
            {
                return level;
            }
        }

        public DifficultyLevel Difficulty
        {
            get
            {
                return difficulty;
            }
        }
    }
}
