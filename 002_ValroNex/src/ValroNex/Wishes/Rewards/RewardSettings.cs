using UnityEngine;

namespace ValroNex.Wishes.Rewards
{
    /// <summary>When a won level's reward is shown in its own window and then dropped on the farm.</summary>
    [Discord.InjectableAsset(Discord.InjectableScope.Global, "Wishes/RewardSettings", AssetBundle = "farm/base_db")]
    public class RewardSettings : ScriptableObject
    {
        /// <summary>First level whose reward gets the window.</summary>
        public int showRewardWindowFromLevel = 1;

        public bool ShouldShowRewardWindow(int level)
        {
            return level >= showRewardWindowFromLevel;
        }
    }
}
