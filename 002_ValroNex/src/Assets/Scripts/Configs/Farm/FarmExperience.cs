/*
 * Experience thresholds and level-up rewards for each farm. Farm and level numbers count from 1
 * and are clamped into range, so numbers outside it fall back to the first or last entry.
 */
using System;
using ValroNex.Match3.Boosters.Info;
using UnityEngine;

namespace ValroNex.Farm.Settings
{
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Farm/FarmExperience", AssetBundle = "farm/base_db")]
    public class FarmExperience : ScriptableObject
    {
        [Serializable]
        public class ExperienceLevel
        {
            public int Experience;
            public int RewardDiamonds;
            public int RewardBoosterCount;
            public BoosterType RewardBooster;
        }

        [Serializable]
        public class FarmLevels
        {
            public ExperienceLevel[] Levels = new ExperienceLevel[0];
        }

        [SerializeField]
        private FarmLevels[] farms = new FarmLevels[0];

        public int GetFarmCount()
        {
            return farms.Length;
        }

        /// <summary>Levels of the farm with the given number (from 1).</summary>
        public ExperienceLevel[] GetExperienceLevels(int farmNumber)
        {
            // Farm 1 is farms[0]. With 3 farms, farm 0 gives farms[0] and farm 9 gives farms[2].
            // With no farms the index is out of range and the array throws.
            return farms[Mathf.Clamp(farmNumber - 1, 0, farms.Length - 1)].Levels;
        }

        private ExperienceLevel GetLevel(int farmNumber, int level)
        {
            var levels = GetExperienceLevels(farmNumber);
            // Levels also count from 1: level 1 reads Levels[0], and a level above the last reads
            // the last level's rewards.
            return levels[Mathf.Clamp(level - 1, 0, levels.Length - 1)];
        }

        public int GetRewardDiamondCount(int farmNumber, int level)
        {
            return GetLevel(farmNumber, level).RewardDiamonds;
        }

        public int GetRewardBoosterCount(int farmNumber, int level)
        {
            return GetLevel(farmNumber, level).RewardBoosterCount;
        }

        public BoosterType GetRewardBoosterType(int farmNumber, int level)
        {
            return GetLevel(farmNumber, level).RewardBooster;
        }
    }
}
