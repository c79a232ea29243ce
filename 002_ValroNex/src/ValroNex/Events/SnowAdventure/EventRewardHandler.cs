/*
 * Combines reward handling with event generation and adds a reward check.
 */
using ValroNex.Farm;
using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;

namespace ValroNex.Events.SnowAdventure
{
  public interface EventRewardHandler : RewardHandler, FarmViewEventGenerator
  {
    void CheckRewards();
  }
}
