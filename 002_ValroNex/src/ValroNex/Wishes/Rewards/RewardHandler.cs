/*
 * Reward handler contract: get the reward and goals, and show the reward.
 */
using ValroNex.Farm;

namespace ValroNex.Wishes.Rewards
{
    public interface RewardHandler : FarmViewEventGenerator
    {
        Reward GetReward();
        Reward GetGoals();
        void ShowReward();
    }
}
