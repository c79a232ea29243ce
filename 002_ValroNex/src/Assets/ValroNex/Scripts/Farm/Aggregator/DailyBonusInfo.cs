/*
 * Daily bonus mode. It reports a notification while the calendar has a reward available. It
 * returns no cards, so the panel creates no mode group for it. Two private helpers format
 * localized strings with the current day number or the levels left to unlock.
 */
using ValroNex.Farm.DailyBonus;
using ValroNex.UI;

namespace ValroNex.Farm.Aggregator
{
    public sealed class DailyBonusInfo : AggregatorController.ModeInfo
    {
        [UnityDI.Dependency]
        protected DailyBonus.DailyBonusInfo reward;
        [UnityDI.Dependency]
        protected DailyBonusCalendar calendar;
        [UnityDI.Dependency]
        protected AggregatorSettings aggrSetting;
        [UnityDI.Dependency]
        protected UiManager uiManager;

        public override bool HasNotifications { get { return calendar.IsRewardAvailable; } }
        /// <summary>
        /// An empty card array means AggregatorPanel.CreateContent skips this mode.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<AggregatorController.Card> Cards { get { return new AggregatorController.Card[0]; } }

        private string GetCompleteMessage()
        {
            return string.Format(Strings.Get("aggregator_calendar_has_reward"), calendar.CurrentDayNumber);
        }

        private string GetUnlockMessage()
        {
            return string.Format(Strings.Get("aggregator_calendar_locked"), calendar.LevelsToUnlock);
        }
    }
}
