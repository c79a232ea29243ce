/*
 * Chooses a daily bonus reward, and saves it in a separate call.
 */
namespace ValroNex.Farm.DailyBonus
{
  public interface DailyBonusRewardHandler
  {
    Reward ChooseReward();

    void SaveReward();
  }
}
