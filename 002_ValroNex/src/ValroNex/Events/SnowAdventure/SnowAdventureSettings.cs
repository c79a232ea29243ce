using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Events.SnowAdventure
{
    /// <summary>The snow adventure: when it runs, and its stages of levels with the reward each pays.</summary>
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Events/SnowAdventureSettings", AssetBundle = "event/snowadventure")]
    public class SnowAdventureSettings : ScriptableObject
    {
        [Serializable]
        public class Stage
        {
            /// <summary>The stage's last level (from 1); reaching past it pays the reward and makes a checkpoint.</summary>
            public int lastLevel;
            public RewardType rewardType;
            public int rewardCount;
        }

        /// <summary>Start and end of the event, as dates (UTC).</summary>
        public string start;
        public string end;
        public List<Stage> stages = new List<Stage>();
    }
}
