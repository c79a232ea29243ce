/*
 * Keeps the lives count in a saved Match3State, with a single restore timer kept in step with it.
 * Every change goes through the Lives setter, which clamps the value to 0..MaxLives, starts or
 * stops the restore timer, saves, and reports the count to the trigger system. When the timer
 * fires, one life is added through the same setter, which starts the next timer if lives are still
 * short. Init fills lists missing from loaded data and re-registers saved timers with the timer
 * manager.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityDI;
using ValroNex.Match3.Info;
using ValroNex.Match3.Settings;
using ValroNex.UI;
using ValroNex.User;

namespace ValroNex.Match3
{
	// The player's lives: a level costs one, a spent life comes back after the restore time (one
	// at a time), one can be bought for diamonds, a bank lot raises the maximum, and a timed offer
	// makes them infinite.
	[InjectableObject(InjectableScope.Singleton)]
	public class Match3LivesController : DataController<Match3State>, IMatch3Lives
	{
		[Dependency]
		private Match3Settings settings;
		[Dependency]
		private TimerManager timerManager;
		[Dependency]
		private UserController user;
		[Dependency]
		private UiManager uiManager;
		[Dependency]
		private Reference<IMatch3Controller> match3Controller;
		[Dependency]
		private Triggers.TriggerSystem triggerSystem;

		/// <summary>
		/// The running restore timer, also stored as the only entry of Data.liveRestoringTimers so
		/// that it survives a reload; null when nothing is being restored.
		/// </summary>
		private TimerData restoreTimer;

		protected override string componentName
		{
			get { return "match3_lives"; }
		}

		protected override Match3State CreateDefaultState()
		{
			return new Match3State
			{
				lives = settings.DefaultLives,
				livesMax = settings.MaxLifes,
				liveRestoringTimers = new List<TimerData>(),
				usedLivesLots = new List<string>()
			};
		}

		protected override void Init()
		{
			timerManager.Start();
			// Saved data without these lists would make the Add, Contains and Clear calls in the
			// other members fail.
			if (Data.liveRestoringTimers == null)
				Data.liveRestoringTimers = new List<TimerData>();
			if (Data.usedLivesLots == null)
				Data.usedLivesLots = new List<string>();
			// Only the first saved timer is resumed; UpdateRestoring never stores more than one.
			if (Data.liveRestoringTimers.Count > 0)
			{
				restoreTimer = Data.liveRestoringTimers[0];
				timerManager.RestoreTimer(restoreTimer, OnLifeRestored);
			}
			if (Data.infiniteLivesCooldownTimer != null)
				timerManager.RestoreTimer(Data.infiniteLivesCooldownTimer, OnInfiniteLivesEnded);
		}

		public int Lives
		{
			// Falls back to the default while no count has ever been stored.
			get { return Data.lives ?? settings.DefaultLives; }
			set
			{
				// For example, with MaxLives 5, setting 7 stores 5 and setting -1 stores 0.
				Data.lives = Math.Max(0, Math.Min(value, MaxLives));
				UpdateRestoring();
				Save();
				triggerSystem.SetIntParameter(Triggers.TriggerIntParameters.match3_lives, Data.lives.Value);
			}
		}

		public int OldLivesCount { get; private set; }

		public int MaxLives
		{
			get { return Data.livesMax ?? settings.MaxLifes; }
		}

		public TimerData TimerData()
		{
			return restoreTimer ?? new TimerData { endTime = DateTime.MinValue };
		}

		public bool TryLoseLife()
		{
			// Recorded before any change, even when infinite lives spare the life or none is left.
			OldLivesCount = Lives;
			if (HasInfiniteLives)
				return true;
			if (Lives == 0)
				return false;
			Lives = Lives - 1;
			return true;
		}

		public void RestoreLife()
		{
			Lives = Lives + 1;
		}

		public void RestoreAllLives()
		{
			Lives = MaxLives;
		}

		/// <summary>
		/// Raises both the maximum and the current count; for example, 5 of 5 with count 2 becomes
		/// 7 of 7. The lot id is stored so that IsLifeLotBought can report it.
		/// </summary>
		public void AddAdditionalLife(int count, string lotId)
		{
			Data.additionalLives += count;
			Data.livesMax = MaxLives + count;
			Data.usedLivesLots.Add(lotId);
			Lives = Lives + count;
		}

		public bool IsLifeLotBought(string key)
		{
			return Data.usedLivesLots.Contains(key);
		}

		public void DialogBuyLife(Action exit)
		{
			// The price depends on the level the match-3 controller has started.
			var price = settings.GetLiveRefillPrice(match3Controller.Value.LevelIndex);
			// exit runs whether or not the diamonds were spent; a life is restored only on
			// success.
			user.SpendDiamonds(price, "match3_life", success =>
			{
				if (success)
					RestoreLife();
				if (exit != null)
					exit();
			});
		}

		public void ShowNoMoreLivesDialog(Action exit = null)
		{
			// The dialog receives RestoreLife as its data, and submitting it leads to the diamond
			// purchase.
			var dialog = uiManager.ShowDialogWindow("Match3_NoLives", new WindowOptions { Data = (Action)RestoreLife })
				.SetOnSubmitCallback(() => DialogBuyLife(exit))
				.SetOnCancelCallback(exit)
				.GetBehaviour<ValroNex.User.UI.NoMoreLivesDialog>();
			dialog.ShowWindow(dialog.NotifySubmit, dialog.NotifyCancel);
		}

		public bool ShouldLeaveLive()
		{
			return settings.ShouldLeaveLive(match3Controller.Value.LevelIndex);
		}

		public bool ApplyInfiniteLives(TimeSpan time)
		{
			if (Data.infiniteLivesCooldownTimer != null)
				timerManager.RemoveTimer(Data.infiniteLivesCooldownTimer);
			Data.hasInfiniteLives = true;
			Data.infiniteLivesCooldownTimer = timerManager.CreateTimer(time, OnInfiniteLivesEnded);
			Save();
			return true;
		}

		public bool HasInfiniteLives
		{
			// The timer's Finished flag is checked as well, so a finished offer counts as over
			// even before OnInfiniteLivesEnded has run.
			get { return Data.hasInfiniteLives && Data.infiniteLivesCooldownTimer != null && !Data.infiniteLivesCooldownTimer.Finished; }
		}

		public TimerData InfiniteLivesTimer
		{
			get { return Data.infiniteLivesCooldownTimer; }
		}

		private void OnInfiniteLivesEnded()
		{
			Data.hasInfiniteLives = false;
			Data.infiniteLivesCooldownTimer = null;
			Save();
		}

		private void OnLifeRestored()
		{
			// Cleared first so the setter below sees no timer and, if lives are still short,
			// starts a new full-length one; for example, 3 of 5 becomes 4 and a timer starts,
			// while 4 of 5 becomes 5 and none does.
			restoreTimer = null;
			Data.liveRestoringTimers.Clear();
			Lives = Lives + 1;
		}

		// Keeps one restore timer running while lives are missing, none when they are full.
		private void UpdateRestoring()
		{
			if (Lives >= MaxLives)
			{
				// Reaching the maximum cancels the pending restore.
				if (restoreTimer != null)
					timerManager.RemoveTimer(restoreTimer);
				restoreTimer = null;
				Data.liveRestoringTimers.Clear();
			}
			else if (restoreTimer == null)
			{
				// A timer that is already running is kept, so losing a second life does not
				// restart it; lives come back one per RestoredTime in turn.
				restoreTimer = timerManager.CreateTimer(TimeSpan.FromSeconds(settings.RestoredTime), OnLifeRestored);
				Data.liveRestoringTimers.Clear();
				Data.liveRestoringTimers.Add(restoreTimer);
			}
		}
	}
}
