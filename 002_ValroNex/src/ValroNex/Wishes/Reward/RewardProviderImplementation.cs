using Discord;
using ValroNex.Events.SnowAdventure;
using ValroNex.Match3;
using ValroNex.Wishes.Rewards;
using UnityDI;

namespace ValroNex.Wishes.Reward
{
    /// <summary>Gives match-3 the reward handler of the started level: the event's for an event level, else the farm's.</summary>
    [InjectableObject(InjectableScope.Global, typeof(RewardProvider))]
    public class RewardProviderImplementation : RewardProvider
    {
        [Dependency] protected DefaultRewardController farmRewards;
        [Dependency] protected Reference<IMatch3Controller> match3;
        [Dependency("SnowAdventureEvent")] protected Reference<EventRewardHandler> eventRewards;

        public RewardHandler RewardHandler
        {
            get
            {
                var level = match3.Value.StartedLevel;
                return level != null && level.Type == LevelType.SnowAdventureEvent ? (RewardHandler)eventRewards.Value : farmRewards;
            }
        }
    }
}
