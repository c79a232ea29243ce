/*
 * Reward controller contract adding to RewardHandler and FarmViewEventGenerator: rewards for the
 * current order, pending and booster rewards, given and shown events, booster application and its
 * dialog.
 */
using System;
using ValroNex.Farm;

namespace ValroNex.Wishes.Rewards
{
    public interface DefaultRewardController : RewardHandler, FarmViewEventGenerator
    {
        Reward GetRewardForCurrentOrder();
        Reward GetPendingReward();
        BoosterRewardSequence.Item GetBoosterReward();
        event Action<Reward> RewardGiven;
        event Action<Reward, Action> RewardShown;
        event Action NoRewardCheckCompleted;

        void ApplyBoosterReward();
        void ShowDialogBoosterReward(BoosterRewardSequence.Item rewardItem, Action OnExit = null);

        bool HasPendingRewards { get; }
    }
}
