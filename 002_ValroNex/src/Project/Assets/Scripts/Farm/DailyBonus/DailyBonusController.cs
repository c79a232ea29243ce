/*
 * Runs two reward systems over one persisted state: a daily bonus gated by a cooldown that walks a
 * configured reward sequence, and a seven-day calendar that grants one reward per day. The state
 * lives in DailyBonusState through the DataController base, and Save writes it after each change,
 * with all times taken from the server clock. A daily bonus claim needs ChooseReward first, to
 * pick the reward and advance the index, and then SaveReward, to grant it and start the cooldown.
 * On injection the controller hooks scene loads; two seconds after the session's first farm load
 * it opens the calendar window if a reward is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityDI;
using Discord;

namespace ValroNex.Farm.DailyBonus
{
	/// <summary>
	/// dayIndex is the position in the daily bonus sequence. The calendar fields describe the
	/// current seven-day run.
	/// </summary>
	public class DailyBonusState
	{
		public int dayIndex = 0;
		/// <summary>
		/// Holds DateTime.MinValue until the first claim. The elapsed time is then huge, so the
		/// bonus counts as off cooldown, while the 365-day cap in IsBoosterAdvanceNeeded keeps this
		/// case from counting as an absence.
		/// </summary>
		public DateTime lastDailyBonusTakeTime;
		/// <summary>
		/// Null means no calendar reward has been claimed in the current run.
		/// </summary>
		public DateTime? lastCalendarRewardTakeTime;
		public DateTime firstCalendarRewardTakeTime;
		public int currentCalendarSet;
	}

	[InjectableObject(default(InjectableScope), new Type[] { typeof(DailyBonusInfo), typeof(DailyBonusRewardHandler), typeof(DailyBonusCalendar) }, null)]
	public class DailyBonusController : DataController<DailyBonusState>, DailyBonusInfo, DailyBonusRewardHandler,
		DailyBonusCalendar, Common.NotificationInfoService, FarmViewEventGenerator
	{
		[Dependency] private Farm.Settings.DailyBonusSettings dailyBonusSettings;
		[Dependency] Triggers.TriggerSystem triggerSystem;
		[Dependency] User.UserController userController;
		[Dependency] Match3.Boosters.BoosterInventary boosterInventory;
		[Dependency] Common.RegisterNotificationService notificationService;
		[Dependency] Saga.SagaInfo sagaController;
		[Dependency] Discord.Time time;
		[Dependency] SceneLoading.SceneLoader sceneLoader;
		[Dependency] protected Reference<FarmViewEventQueue> farmViewEvents;

		// ChooseReward sets this and SaveReward reads it. It stays null until ChooseReward has
		// run.
		private Reward currentReward;
		private bool farmWasLoadedAtLeastOnce;

		// SimulateDailyQuestRewards sets this only for the length of its loop, to push every
		// generated reward down the booster-advance path.
		private bool ForceBoosterAdvanceNeeded { get; set; }

		protected override string componentName
		{
			get { return "dailyBonus"; }
		}

		#region Calendar Params

		// Returns the 1-based day of the run: whole days since firstCalendarRewardTakeTime, plus
		// one. For example, 30 hours after the start gives floor(1.25) + 1 = 2.
		private int CurrentCalendarDay
		{
			get
			{
				var hoursFromStart = (time.ServerNow - Data.firstCalendarRewardTakeTime).TotalDays;
				return (int) Math.Floor(hoursFromStart) + 1;
			}
		}

		// Whole hours since the last calendar claim, truncated. It is 0 when nothing has been
		// claimed, so callers check IsAnyRewardWasGet to tell "never" apart from "just now".
		private int HoursBetweenGetRewardAndNow
		{
			get
			{
				if (Data.lastCalendarRewardTakeTime == null) return 0;

				return (int) (time.ServerNow - Data.lastCalendarRewardTakeTime.Value).TotalHours;
			}
		}

		private bool IsAnyRewardWasGet
		{
			get { return Data.lastCalendarRewardTakeTime.HasValue; }
		}

		#endregion

		// Starts a new calendar run when nothing has been claimed yet, when the last claim is at
		// least 48 hours old (a missed day), or when the run has gone past day seven.
		protected override void Init()
		{
			if (IsAnyRewardWasGet == false || (IsAnyRewardWasGet && HoursBetweenGetRewardAndNow >= 48 || CurrentCalendarDay > 7))
			{
				ResetCalendarData();
			}
		}

		// Returns 0 when the settings allow no set at the current level, and the single set when
		// only one is allowed. Otherwise it returns the entry at position lastSet + 1, wrapping to
		// the first: with three entries and lastSet 2, it returns the entry at position 0.
		private int GetAvailableCalendarSet(int lastSet)
		{
			var availableSet = dailyBonusSettings.GetAvailableSet(sagaController.ProceedLevel);
			int setCount = availableSet.Count;

			switch (setCount)
			{
				case 0:
					return 0;
				case 1:
					return availableSet.ElementAt(0);
				default:
					var nextSet = lastSet + 1;
					nextSet = nextSet >= availableSet.Count ? 0 : nextSet;

					return availableSet.ElementAt(nextSet);
			}
		}

		private void ResetCalendarData()
		{
			Data.firstCalendarRewardTakeTime = time.ServerNow;
			Data.lastCalendarRewardTakeTime = null;
			// The old currentCalendarSet is read here before it is overwritten, because it drives
			// the rotation.
			Data.currentCalendarSet = GetAvailableCalendarSet(Data.currentCalendarSet);
			Save();
		}

		protected override DailyBonusState CreateDefaultState()
		{
			var state = new DailyBonusState();
			state.dayIndex = 0;
			return state;
		}

		public override void OnInjected()
		{
			base.OnInjected();
			// Registration makes GetNotificationsInfo available to the notification service.
			notificationService.RegisterService(this, GetType().Name);

			sceneLoader.OnLoadScene += OnSceneLoaded;
			// Also runs the handler for the scene that is already active, so a scene loaded before
			// injection is still handled.
			OnSceneLoaded(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

			CommandHandlers.RegisterCommandHandlers(this);
		}

		public void ShowCalendarWindow()
		{
			ValroNex.UI.WindowOptions options = new ValroNex.UI.WindowOptions()
			{
				CloseOnClick = false,
				BlackoutOpacity = 0.6f
			};

			var evt = new ShowDialogWindowEvent("DailyBonusCalendarWindow", options);
			farmViewEvents.Value.AddEvent(evt);
		}

		private void OnSceneLoaded(string sceneName)
		{
			// Builds a delay on a temporary GameObject that carries a BaseMonoBehaviour. The
			// object is destroyed once the callback has run.
			Action<float, Action> runAfterDelay = (delay, onDelayEnd) =>
			{
				GameObject go = new GameObject();
				BaseMonoBehaviour delayMonobehaviour = go.AddComponent<BaseMonoBehaviour>();

				delayMonobehaviour.DoAfterDelay(delay, () =>
				{
					onDelayEnd.Invoke();
					UnityEngine.Object.Destroy(go);
				});
			};

			// After two seconds the state is checked again: nothing happens if another load is in
			// progress or the scene is not Farm.
			runAfterDelay.Invoke(2, () =>
			{
				if (sceneLoader.IsAnySceneLoadingRightNow)
					return;

				if (!sceneName.Equals("Farm"))
					return;

				if (farmWasLoadedAtLeastOnce)
				{
					// the calendar opened since the session's first farm load: its tutorial shows it
					if (IsCalendarAvailable)
						triggerSystem.NotifyEventHappened(Triggers.TriggerEvents.calendar_window_opened);
					return;
				}

				// Only the session's first farm load gets this far, so the calendar window opens
				// on its own at most once for each controller instance.
				farmWasLoadedAtLeastOnce = true;

				if (IsRewardAvailable)
					ShowCalendarWindow();
			});
		}

		#region DailyBonusInfo

		public bool DailyBonusAvailable
		{
			get { return DailyBonusActive && IsDailyBonusEnable(); }
		}

		// True once cooldownHours have passed since the last claim. With a 24-hour cooldown and a
		// claim 23.5 hours ago, it returns false.
		private bool IsDailyBonusEnable()
		{
			var lastTakeTime = Data.lastDailyBonusTakeTime;
			var now = time.ServerNow;

			var elapsed = now - lastTakeTime;
			return elapsed.TotalHours >= dailyBonusSettings.cooldownHours;
		}

		public TimeSpan GetPassedTime()
		{
			return time.ServerNow - Data.lastDailyBonusTakeTime;
		}

		private void SaveTime()
		{
			Data.lastDailyBonusTakeTime = time.ServerNow;
			Save();
		}

		public bool DailyBonusActive
		{
			get
			{
				// Requires the unlock level and at least two sessions, counted by the trigger
				// system's sessions_count parameter.
				return sagaController.ProceedLevel >= dailyBonusSettings.dailyBonusUnlockLvl
				       && triggerSystem.GetIntParameter(Triggers.TriggerIntParameters.sessions_count).Value >= 2;
			}
		}

		public double LeftHoursToAvailable
		{
			get
			{
				var passedTime = GetPassedTime();
				// Becomes negative once the cooldown has passed. It is not clamped, unlike
				// RemainingSeconds.
				return dailyBonusSettings.cooldownHours - passedTime.TotalHours;
			}
		}

		#endregion

		#region DailyBonusRewardHandler

		// Each call uses up one sequence step and saves it, even if SaveReward never grants the
		// reward. If the booster branch moved dayIndex, the increment counts from the new
		// position.
		public Reward ChooseReward()
		{
			currentReward = GenerateReward();
			Data.dayIndex++;
			Save();
			return currentReward;
		}

		// True when the player has been away for at least boosterAdvanceCooldownDays but less than
		// 365 days.
		private bool IsBoosterAdvanceNeeded()
		{
			if (ForceBoosterAdvanceNeeded) return true;
			const int maxCooldownDay = 365;

			var lastTakeTime = Data.lastDailyBonusTakeTime;
			var now = time.ServerNow;

			var elapsedDays = (now - lastTakeTime).TotalDays;
			return elapsedDays >= dailyBonusSettings.boosterAdvanceCooldownDays && elapsedDays < maxCooldownDay;
		}

		// While dayIndex is inside the first-month sequence, an absence returns the fixed
		// FirstMonthBoosterReward, if one is set, without moving the index. After the first month,
		// an absence jumps forward to the next booster in the sequence. In every other case the
		// reward is the sequence entry at dayIndex.
		[CommandHandler]
		public Reward GenerateReward()
		{
			var isBoosterAdvanceNeeded = IsBoosterAdvanceNeeded();
			var isFirstMonthSequenceValid = Data.dayIndex < dailyBonusSettings.firstMonthSequence.Count;

			if (isFirstMonthSequenceValid)
			{
				if (isBoosterAdvanceNeeded)
				{
					var boosterReward = dailyBonusSettings.FirstMonthBoosterReward;
					var isBoosterPresentInFirstMonth = boosterReward.type != RewardType.None && boosterReward.count > 0;

					if (isBoosterPresentInFirstMonth)
					{
						return new Reward(Rarity.Common, boosterReward.type, boosterReward.count, 0);
					}
				}

				var seq = GetSequenceRewardByIndex(Data.dayIndex);
				return new Reward(Rarity.Common, seq.type, seq.count, 0);
			}

			if (isBoosterAdvanceNeeded)
			{
				var seqFoundIndex = -1;

				// Checks the indexes from dayIndex up to dayIndex + boosterAdvanceCooldownDays -
				// 1. For example, index 40 with a cooldown of 3 checks 40, 41 and 42.
				for (int i = Data.dayIndex; i != Data.dayIndex + dailyBonusSettings.boosterAdvanceCooldownDays; ++i)
				{
					var reward = GetSequenceRewardByIndex(i);

					if (reward.type.IsBoosterReward())
					{
						seqFoundIndex = i;
						break;
					}
				}

				if (seqFoundIndex != -1)
				{
					// Moves the index onto the booster entry. The skipped entries are never given,
					// and ChooseReward's increment carries on from this point.
					Data.dayIndex = seqFoundIndex;
					var seq = GetSequenceRewardByIndex(Data.dayIndex);
					Debug.LogFormat("Advanced booster sequence to ({0},{1})", seq.type, seq.count);
					return new Reward(Rarity.Common, seq.type, seq.count, 0);
				}

				var s = GetSequenceRewardByIndex(Data.dayIndex);
				Debug.LogFormat("Tried to advance sequence to booster, but found none");
				return new Reward(Rarity.Common, s.type, s.count, 0);
			}

			var seqReward = GetSequenceRewardByIndex(Data.dayIndex);
			return new Reward(Rarity.Common, seqReward.type, seqReward.count, 0);
		}

		// Indexes below the first-month length read firstMonthSequence. Higher ones cycle through
		// sequence: with lengths 30 and 7, index 45 reads sequence[(45 - 30) % 7] = sequence[1].
		private Settings.DailyBonusSettings.SequenceElement GetSequenceRewardByIndex(int index)
		{
			var firstSequenceLength = dailyBonusSettings.firstMonthSequence.Count;
			var normalSequenceLength = dailyBonusSettings.sequence.Count;

			if (index < firstSequenceLength)
			{
				return dailyBonusSettings.firstMonthSequence[index];
			}

			var normalizedIndex = (index - firstSequenceLength) % normalSequenceLength;
			return dailyBonusSettings.sequence[normalizedIndex];
		}

		// Debug command that calls ChooseReward number times and logs each result. This really
		// advances and saves dayIndex.
		[CommandHandler]
		public void SimulateDailyQuestRewards(int number, bool boosterAdvance = false)
		{
			if (boosterAdvance)
			{
				ForceBoosterAdvanceNeeded = true;
			}

			for (int i = 0; i != number; ++i)
			{
				var r = ChooseReward();
				Log.Info("{0} {1}", r.Type, r.Count);
			}

			if (boosterAdvance)
			{
				ForceBoosterAdvanceNeeded = false;
			}
		}


		// Maps each booster reward type to its inventory booster. Diamond, None and any unlisted
		// type add nothing.
		private void ApplyBoosters(RewardType rewardType, int rewardCount)
		{
			switch (rewardType)
			{
				case RewardType.Booster_DeleteChip:
					boosterInventory.AddBooster(Match3.Boosters.Info.BoosterType.DeleteChip, rewardCount, "dailybonus");
					break;
				case RewardType.Booster_SwapChips:
					boosterInventory.AddBooster(Match3.Boosters.Info.BoosterType.SwapChips, rewardCount, "dailybonus");
					break;
				case RewardType.Booster_ColorBomb:
					boosterInventory.AddBooster(Match3.Boosters.Info.BoosterType.ColorBomb, rewardCount, "dailybonus");
					break;
				case RewardType.Booster_ThreeLines:
					boosterInventory.AddBooster(Match3.Boosters.Info.BoosterType.PassiveLineBombs, rewardCount, "dailybonus");
					break;
				case RewardType.Booster_ThreeBombs:
					boosterInventory.AddBooster(Match3.Boosters.Info.BoosterType.PassiveAOEBombs, rewardCount, "dailybonus");
					break;
				case RewardType.Booster_ThreeColorBombs:
					boosterInventory.AddBooster(Match3.Boosters.Info.BoosterType.PassiveColorBombs, rewardCount, "dailybonus");
					break;
			}
		}

		// Grants currentReward, then stamps the claim time, which restarts the cooldown.
		public void SaveReward()
		{
			if (currentReward.Type == RewardType.Diamond)
			{
				userController.AddDiamonds(currentReward.Count, "dailybonus");
			}
			else
			{
				ApplyBoosters(currentReward.Type, currentReward.Count);
			}
			SaveTime();
		}

		private int RemainingSeconds
		{
			get
			{
				// For example, a 24-hour cooldown with 20 hours passed gives 86400 - 72000 = 14400
				// seconds. The result never goes below 0.
				var cd = dailyBonusSettings.cooldownHours * 3600;
				return (int)Math.Max(0, cd - GetPassedTime().TotalSeconds);
			}
		}

		#endregion

		#region NotificationInfoService

		public bool IsGeneratorAlwaysReady { get { return true; } }
		public QueueLaunchDecision CanLaunchQueue { get; set; }

		public List<Common.NotificationInfo> GetNotificationsInfo()
		{
			return new List<Common.NotificationInfo>
			{
				new Common.NotificationInfo
				{
					// The interval is the cooldown time left, so the notification is scheduled for
					// when the bonus becomes claimable.
					notificationType = "dailybonus_ready",
					timeInterval = RemainingSeconds
				}
			};
		}

		public void HandleNotification(string notificationType)
		{
		}

		#endregion

		// Grants the entry for the current day; the index is CurrentDayNumber - 1, so day 1 reads
		// entry 0. It does not check IsRewardAvailable itself. The claim time it records drives
		// the 24-hour gate in IsRewardAvailable and the 48-hour reset in Init.
		public void ClaimReward()
		{
			var calendarElem = dailyBonusSettings.GetCalendarReward(CurrentCalendarId, CurrentDayNumber - 1);

			farmViewEvents.Value.AddEvent(new SpawnCalendarRewardEvent(calendarElem.type, calendarElem.count));
			if (calendarElem.type == RewardType.Diamond)
			{
				userController.AddDiamonds(calendarElem.count, "dailybonus");
			}
			else
			{
				ApplyBoosters(calendarElem.type, calendarElem.count);
			}

			Data.lastCalendarRewardTakeTime = time.ServerNow;
			Save();
		}

		public int CurrentDayNumber
		{
			get { return CurrentCalendarDay; }
		}

		public int CurrentCalendarId
		{
			get { return Data.currentCalendarSet; }
		}

		public Settings.DailyBonusSettings.CalendarElement CurrentCalendarSet
		{
			get { return dailyBonusSettings.GetCalendarSet(CurrentCalendarId); }
		}

		private bool IsCalendarAvailable
		{
			get { return sagaController.ProceedLevel >= dailyBonusSettings.calendarUnlockLvl; }
		}

		// A reward is due when the calendar is unlocked and either nothing has been claimed in
		// this run or the last claim is at least 24 hours old.
		public bool IsRewardAvailable
		{
			get
			{
				var rewardWasGetMoreThanDayAgo = HoursBetweenGetRewardAndNow >= 24;
				return IsCalendarAvailable && (!IsAnyRewardWasGet || rewardWasGetMoreThanDayAgo);
			}
		}

		public bool Available
		{
			get { return sagaController.ProceedLevel >= CurrentCalendarSet.unlockLevel; }
		}

		// The gap between the set's unlock level and the player's level. It is zero or negative
		// once the set is Available.
		public int LevelsToUnlock { get { return CurrentCalendarSet.unlockLevel - sagaController.ProceedLevel; } }
	}
}
