/*
 * Opens the daily bonus calendar once, when the start trigger is ready and the calendar reports an
 * available reward. The block queues a farm view event tied to IsBlockFinished, then sets the flag
 * back to true and marks itself finished in the same call. The flag is therefore false only while
 * this method runs.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.DailyBonus;
using ValroNex.Triggers;
using UnityDI;

namespace ValroNex.Tutorial
{
	public class CalendarWindowBlock : TutorialBlock
	{
		private const string Tutorial_Calendar_Window_Start = "tutorial_calendar_window_start";

		[Dependency]
		protected Reference<FarmViewEventQueue> eventQueue;
		[Dependency]
		protected DailyBonusCalendar calendar;

		public CalendarWindowBlock()
		{
		}

		protected override void InitImpl()
		{
			BlockId = "tutorial_calendar_window";
			CheckIfActive(BlockId);
		}

		protected override void CheckTriggersImpl()
		{
			if (!triggerSystem.IsTriggerReady(Tutorial_Calendar_Window_Start))
			{
				return;
			}

			triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
			triggerSystem.DisposeTrigger(Tutorial_Calendar_Window_Start);

			IsBlockFinished = false;
			eventQueue.Value.AddEvent(new TutorialBlockEvent(12, () => IsBlockFinished));

			if (calendar.IsRewardAvailable)
			{
				calendar.ShowCalendarWindow();
			}

			// Finishing does not wait for the calendar window to close; the window is only opened
			// here.
			IsBlockFinished = true;
			triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
		}
	}
}
