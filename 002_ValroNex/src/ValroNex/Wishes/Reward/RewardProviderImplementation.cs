using Discord;
using ValroNex.Wishes.Rewards;
using UnityDI;

namespace ValroNex.Wishes.Reward
{
    /// <summary>Gives match-3 the reward handler of the farm: the reward of the level and its goals.</summary>
    [InjectableObject(InjectableScope.Global, typeof(RewardProvider))]
    public class RewardProviderImplementation : RewardProvider
    {
        [Dependency] protected DefaultRewardController farmRewards;

        public RewardHandler RewardHandler
        {
            get { return farmRewards; }
        }
    }
}
