/*
 * Keeps the saved wheel state, a cooldown timer and spin counters on top of DataController. Init
 * restores any saved timer with the timer manager, and LaunchTimer starts a new cooldown of
 * settings.Cooldown seconds and saves it. CanSpin is true while there is no timer or the timer has
 * finished.
 */
namespace ValroNex.Match3.WheelFortune
{
    using System;
    using UnityEngine;
    using ValroNex.Match3.WheelFortune.Info;
    using ValroNex.Match3.WheelFortune.Settings;
	using UnityDI;
	using Discord;

	[InjectableObject(InjectableScope.Core)]
	public class WheelFortuneController : DataController<WheelFortuneState>
    {
		[Dependency]
		protected TimerManager timerManager;
		[Dependency]
		protected WheelFortuneSettings settings;

        protected override void Init()
		{
            Load();
        }

		protected override WheelFortuneState CreateDefaultState()
		{
			return new WheelFortuneState();
		}

        #region Data
        protected override string componentName
		{
			get
			{
				return "wheel_fortune";
			}
		}
		
		private void Load()
		{
			RestoreTimer();
		}

		private void StartTimer()
		{
			Data.TimerData = timerManager.CreateTimer(new TimeSpan(0,0,settings.Cooldown), null);
		}

		private void RestoreTimer()
		{
			var timerData = Data.TimerData;
			if (timerData != null)
			{
				timerManager.RestoreTimer(timerData, null);
			}
		}

		public bool TimerFinished()
		{
			return Data.TimerData == null ||
				Data.TimerData.Finished;
		}

		public TimeSpan TimerTimeSpan()
		{
			var timerData = Data.TimerData;
			if (timerData != null)
			{
				return Data.TimerData.RemainingTimeSpan;
			}
			return TimeSpan.Zero;
		}

		public int GetSpinCount()
		{
			return Data.valueSpin;
		}

		private int GetSpinCountInTimeRange()
		{
			return Data.valueSpinInTimeRange;
		}

        public void Spin()
		{
			// Stopping at int.MaxValue keeps the counter from overflowing.
			if (Data.valueSpin == int.MaxValue)
			{
				return;
			}
			Data.valueSpin++;
			// Once the cooldown has ended, the count of spins bought resets, so pricing starts
			// over from the first step.
			if (TimerFinished())
			{
				Data.valueSpinInTimeRange = 0;
			}
			Save();
		}

		public int GetSpinPrice()
		{
			// The index is clamped to the last step: with Steps {0, 10, 20} and 5 spins bought,
			// index 2 gives a price of 20. Steps must hold at least one value.
			var index = Math.Min(GetSpinCountInTimeRange(), settings.Steps.Length-1);
			return settings.Steps[index];
		}

		public bool CanSpin
		{
			get
			{
				return TimerFinished();
			}
		}

		public void OnBuySpin()
		{
			Data.valueSpinInTimeRange++;
			Save();
		}

		public void LaunchTimer()
		{
			StartTimer();
			Save();
		}
		#endregion
	}
}
