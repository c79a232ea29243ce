/*
 * Exposes the daily bonus calendar's day and calendar numbers, its availability flags and the
 * levels left to unlock, plus calls to claim the reward and show the window.
 */
namespace ValroNex.Farm.DailyBonus
{
  public interface DailyBonusCalendar
  {
    void ClaimReward();

    int CurrentDayNumber { get; }
    int CurrentCalendarId { get; }
    bool IsRewardAvailable { get; }
    bool Available { get; }
    int LevelsToUnlock { get; }

    void ShowCalendarWindow();
  }
}
