/*
 * A rewards section that draws the reward handler's goals instead of its reward, reusing all the
 * base drawing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using ValroNex.Wishes.Reward;

namespace ValroNex.Match3.UI.StartLevel
{
    public class GoalsSectionBehaviour : RewardsSectionBehaviour
    {
        protected override Reward GetReward()
        {
            return rewardProvider.RewardHandler.GetGoals();
        }
    }
}
