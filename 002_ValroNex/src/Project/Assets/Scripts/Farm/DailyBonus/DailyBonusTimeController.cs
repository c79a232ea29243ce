/*
 * Tracks a daily bonus cooldown by keeping the last claim time as text in a trigger-system string
 * parameter rather than in its own state. SaveTime writes the server time, and IsDailyBonusEnable
 * and GetPassedTime parse it back.
 */
using System;
using ValroNex.Triggers;
using UnityDI;
using Discord;

namespace ValroNex.Farm.DailyBonus
{
	[InjectableObject()]
	public class DailyBonusTimeController : IDependent
	{
		[Dependency] protected TriggerSystem triggerSystem;
		[Dependency] protected Time time;

		public bool IsDailyBonusEnable(int cooldownHours)
		{
			var lastTakeTimeString = triggerSystem.GetStringValue(TriggerStringParameters.last_daily_bonus_take_time);
			DateTime lastTakeTime;
			if (!DateTime.TryParse(lastTakeTimeString, out lastTakeTime))
				return true;
			var now = time.ServerNow;

			var elapsed = now - lastTakeTime;
			return elapsed.TotalHours >= cooldownHours;
		}

		public void SaveTime()
		{
			var t = time.ServerNow;
			triggerSystem.SetStringParameter(TriggerStringParameters.last_daily_bonus_take_time, t.ToString());
		}

		public TimeSpan GetPassedTime()
		{
			var lastTakeTimeString = triggerSystem.GetStringValue(TriggerStringParameters.last_daily_bonus_take_time);
			DateTime lastTakeTime;
			// The parse result is ignored here. On failure lastTakeTime stays DateTime.MinValue,
			// so the passed time comes out very large.
			DateTime.TryParse(lastTakeTimeString, out lastTakeTime);
			var now = time.ServerNow;

			return now - lastTakeTime;
		}

		public void OnInjected()
		{
		}
	}
}
