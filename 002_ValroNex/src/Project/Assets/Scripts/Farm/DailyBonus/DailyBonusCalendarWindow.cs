/*
 * Fills the calendar window from the current calendar and day, and lets the player claim the day's
 * reward once. Claiming is checked again at click time, and the window closes whether or not a
 * reward was taken.
 */
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.UI;

namespace ValroNex.Farm.DailyBonus
{
	/// <summary>The seven-day calendar: shows the day's reward and takes it once a day.</summary>
	public class DailyBonusCalendarWindow : WindowBehaviour
	{
		[SerializeField] private Text dayText;
		[SerializeField] private Text rewardText;
		[SerializeField] private Button claimButton;
		[SerializeField] private Button closeButton;

		[Dependency] protected DailyBonusCalendar calendar;
		[Dependency] protected Settings.DailyBonusSettings settings;

		public override void Initialize(object data)
		{
			// Day numbers start at 1 and reward indexes at 0, so day 3 reads reward index 2.
			var reward = settings.GetCalendarReward(calendar.CurrentCalendarId, calendar.CurrentDayNumber - 1);
			dayText.text = calendar.CurrentDayNumber.ToString();
			rewardText.text = reward.count.ToString();
			// The button is enabled only if the reward is still available when the window opens.
			claimButton.interactable = calendar.IsRewardAvailable;
			claimButton.onClick.AddListener(Claim);
			closeButton.onClick.AddListener(() => Close());
		}

		public void Claim()
		{
			// Checked again because availability may have changed since the window opened;
			// NotifySubmit is sent only for a real claim.
			if (calendar.IsRewardAvailable)
			{
				calendar.ClaimReward();
				NotifySubmit();
			}
			Close();
		}
	}
}
