/*
 * Drives a match-3 level from start to result. StartLevel checks whether the level repeats the
 * last played one by index and type, resetting Attempts if not, then either opens the level dialog
 * or goes straight to GoToMatch. GoToMatch charges a life from the lives that suit the level type
 * and loads the match scene. WinStartedLevel and LoseStartedLevel close the level; both set
 * LastPlayedLevel, which the next StartLevel compares against. A win clears Attempts and runs a
 * one-shot victory callback, while a loss adds one attempt.
 */
using System;
using Discord;
using UnityDI;
using ValroNex.Common;
using ValroNex.Extensions;
using ValroNex.Farm.Settings;
using ValroNex.Match3.Settings;
using ValroNex.Saga;
using ValroNex.SceneLoading;
using ValroNex.UI;
using ValroNex.Wishes.Rewards;

namespace ValroNex.Match3
{
	// Starts levels and takes their outcome: the level dialog, the life a level costs (given back
	// on a win), the "Match" scene, the reward and the reports of a won or lost level. Without a
	// started level, the saga's current one is played.
	[InjectableObject(InjectableScope.Singleton, new[] { typeof(IMatch3Controller), typeof(Match3Loader) })]
	public class Match3Controller : IMatch3Controller, Match3Loader
	{
		[Dependency]
		private SceneLoader sceneLoader;
		[Dependency]
		private Reference<SceneTransfer> sceneTransfer;
		[Dependency]
		private Reference<UiManager> uiManager;
		[Dependency]
		private Reference<Match3LivesController> lives;
		[Dependency("SnowAdventureEvent")]
		private Reference<IMatch3Lives> eventLives;
		[Dependency]
		private Reference<Match3RewardController> rewards;
		[Dependency]
		private Reference<Kontagent> kontagent;
		[Dependency]
		private Reference<EventReporter> eventReporter;
		[Dependency]
		private Reference<DifficultyConfiguration> difficulty;
		[Dependency]
		private Reference<SagaInfo> saga;

		// Once filled from the saga, it stays until StartLevel replaces it, so a later change of
		// the saga's ProceedLevel is not picked up here.
		private Match3Level startedLevel;
		// Runs at most once: WinStartedLevel clears it before invoking it, so a callback that sets
		// a new one keeps that one for the next win.
		private Action victoryCallback;

		public Action OnSceneLoaded { get; set; }
		public Action OnMatchLoaded { get; set; }
		public Action OnMatchStarted { get; set; }
		public Action<int> OnLevelWon { get; set; }
		public Action OnLevelLose { get; set; }
		public Action OnLevelQuit { get; set; }
		public Action OnLevelStarted { get; set; }

		public Match3Level StartedLevel
		{
			get
			{
				if (startedLevel == null)
					startedLevel = new Match3Level(saga.Value.ProceedLevel);
				return startedLevel;
			}
		}

		public Match3Level LastPlayedLevel { get; private set; }
		public int Attempts { get; private set; }
		public bool IsRetrying { get; private set; }

		public DifficultyLevel LevelDifficulty
		{
			get { return difficulty.Value[StartedLevel]; }
		}

		// An event level plays on the event's own lives.
		private IMatch3Lives LevelLives
		{
			get { return StartedLevel.Type == LevelType.SnowAdventureEvent ? eventLives.Value : lives.Value; }
		}

		public int LevelIndex
		{
			get { return StartedLevel.Index; }
		}

		public void StartLevel(Match3Level level, bool showLevelDialog)
		{
			// For example, losing level 5 and starting level 5 again keeps Attempts at 1, while
			// starting level 6 instead resets it to 0.
			IsRetrying = LastPlayedLevel != null && LastPlayedLevel.Index == level.Index && LastPlayedLevel.Type == level.Type;
			if (!IsRetrying)
				Attempts = 0;
			startedLevel = level;
			if (showLevelDialog)
				ShowMatchLevelDialog();
			else
				GoToMatch();
		}

		public void ShowMatchLevelDialog(Action cancel = null)
		{
			uiManager.Value.ShowDialogWindow("Match3LevelWindow").SetOnCancelCallback(cancel);
		}

		public void GoToMatch()
		{
			// Returns before any life is charged, so a second request during a load costs nothing.
			if (sceneLoader.IsAnySceneLoadingRightNow)
				return;
			var livesController = LevelLives;
			// A life is taken only when ShouldLeaveLive is false; if none can be taken, the
			// no-lives dialog opens and no scene is loaded.
			if (!livesController.ShouldLeaveLive() && !livesController.TryLoseLife())
			{
				livesController.ShowNoMoreLivesDialog();
				return;
			}
			rewards.Value.OnStartPlay();
			eventReporter.Value.LogEvent(GameEvent.StartLevelEvent, new StartLevelEventInfo { level = LevelIndex });
			// The lambda reads OnSceneLoaded when the load finishes, so a handler assigned after
			// this call still runs.
			sceneLoader.LoadMatch(() => OnSceneLoaded.TryInvoke());
		}

		public void WinStartedLevel(RewardHandler rewardHandler, int extraCoins, int moves, Boosters.BoosterController boosterController, int shuffleCounter)
		{
			// Returns the life GoToMatch took; when ShouldLeaveLive is true, none was taken, so
			// none is given back.
			if (!LevelLives.ShouldLeaveLive())
				LevelLives.RestoreLife();
			kontagent.Value.LogEvent("progression", "level", "complete", "end", moves, new LevelEndInfo
			{
				usedBoosters = boosterController.GetUsedBoostersData(),
				progressInfo = new KAMatch3ProgressInfo { shuffle_counter = shuffleCounter }
			});
			eventReporter.Value.LogEvent(GameEvent.CompleteLevelEvent, new CompleteLevelEventInfo { level = LevelIndex, result = true });
			rewards.Value.OnLevelWon(extraCoins);
			// Set before the win callbacks run, so handlers and the next StartLevel see this level
			// as the last played one.
			LastPlayedLevel = StartedLevel;
			Attempts = 0;
			OnLevelWon.TryInvoke(LevelIndex);
			var callback = victoryCallback;
			victoryCallback = null;
			callback.TryInvoke();
			sceneTransfer.Value.GoToPlayerLocation();
		}

		public void LoseStartedLevel()
		{
			rewards.Value.OnLevelLose();
			LastPlayedLevel = StartedLevel;
			// No life is returned on a loss, and startedLevel is kept, so starting the same level
			// again counts as a retry and Attempts keeps growing.
			Attempts++;
		}

		public void SetVictoryCallback(Action callback)
		{
			victoryCallback = callback;
		}

		public void LoadLevel(LevelSettings settings, bool showLevelDialog = false)
		{
			// Uses the current LevelIndex with the default type; with nothing started, that index
			// comes from the saga's current level.
			StartLevel(new Match3Level(settings, LevelIndex), showLevelDialog);
		}

		public void LoadLevel(Match3LevelParameters parameters)
		{
			// Without settings, Match3Level loads them from Resources by index and falls back to
			// level 1 if none exist.
			var level = parameters.settings != null
				? new Match3Level(parameters.settings, parameters.index, parameters.type)
				: new Match3Level(parameters.index, parameters.type);
			StartLevel(level, parameters.showLevelDialog);
		}

		#region IMatch3Lives

		// Every member in this region acts on the ordinary lives controller, even while an event
		// level is started.
		public int Lives
		{
			get { return lives.Value.Lives; }
			set { lives.Value.Lives = value; }
		}

		public int OldLivesCount { get { return lives.Value.OldLivesCount; } }
		public int MaxLives { get { return lives.Value.MaxLives; } }
		public TimerData TimerData() { return lives.Value.TimerData(); }
		public bool TryLoseLife() { return lives.Value.TryLoseLife(); }
		public void RestoreLife() { lives.Value.RestoreLife(); }
		public void RestoreAllLives() { lives.Value.RestoreAllLives(); }
		public void AddAdditionalLife(int count, string lotId) { lives.Value.AddAdditionalLife(count, lotId); }
		public bool IsLifeLotBought(string key) { return lives.Value.IsLifeLotBought(key); }
		public void DialogBuyLife(Action exit) { lives.Value.DialogBuyLife(exit); }
		public void ShowNoMoreLivesDialog(Action exit = null) { lives.Value.ShowNoMoreLivesDialog(exit); }
		public bool ShouldLeaveLive() { return lives.Value.ShouldLeaveLive(); }
		public bool ApplyInfiniteLives(TimeSpan time) { return lives.Value.ApplyInfiniteLives(time); }
		public bool HasInfiniteLives { get { return lives.Value.HasInfiniteLives; } }
		public TimerData InfiniteLivesTimer { get { return lives.Value.InfiniteLivesTimer; } }

		#endregion
	}

	// The level's reward, handed on to the farm's reward controller.
	[InjectableObject(InjectableScope.Singleton, typeof(Match3RewardController))]
	public class Match3RewardControllerImplementation : Match3RewardController
	{
		[Dependency]
		private Reference<RewardController> rewardController;

		public void OnLevelWon(int extraCoin)
		{
			rewardController.Value.NotifyMatch3Won(extraCoin);
		}

		public void OnLevelLose()
		{
			rewardController.Value.NotifyMatch3Lost();
		}

		/// <summary>
		/// Quitting is reported to the farm as a loss, the same as losing.
		/// </summary>
		public void OnLevelQuit()
		{
			rewardController.Value.NotifyMatch3Lost();
		}

		public Reward GetReward()
		{
			return rewardController.Value.GetReward();
		}

		public void ShowReward()
		{
			rewardController.Value.ShowReward();
		}

		public int GetMoneyReward()
		{
			return rewardController.Value.GetCoinReward();
		}

		/// <summary>
		/// Does nothing, although GoToMatch calls it before each match.
		/// </summary>
		public void OnStartPlay()
		{
		}
	}
}
