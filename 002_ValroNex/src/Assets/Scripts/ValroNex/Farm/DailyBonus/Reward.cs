/*
 * Defines the keys, types and rarity of daily bonus rewards, together with a controller that
 * returns a random Reward.
 */
using ValroNex.Wishes;

namespace ValroNex.Farm.DailyBonus
{
  public enum Key
  {
    Reward_1,
    Reward_2,
    Reward_3
  }

  public enum RewardType
  {
    /// <summary>
    /// None is implicitly 0, and the remaining types carry the explicit values 2 through 8. Diamond
    /// here is 2, while in ValroNex.Events.RewardType it is 1.
    /// </summary>
    None,
    Diamond          = 2,
    Booster_DeleteChip  = 3,
    Booster_SwapChips  = 4,  // Swap chips
    Booster_ColorBomb  = 5,
    Booster_ThreeLines = 6,  // 3 line bombs
    Booster_ThreeBombs = 7,  // 3 bombs
    Booster_ThreeColorBombs = 8  // 3 color bombs
  }

  public enum Rarity
  {
    Common,
    Rare
  }

  public interface RewardController
  {
    Reward GetRandomReward();
  }
}
