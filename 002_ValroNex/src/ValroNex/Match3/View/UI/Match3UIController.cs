/*
 * Gathers the match-3 UI operations behind one set of methods, each forwarding to a HUD panel or
 * opening a named dialog through UiManager with callbacks chained on the returned window. Panels
 * are looked up by name on every access rather than cached. Start subscribes to the interface
 * panel's pause, exit and booster clicks. Exit goes to Match3GameController.OnTryExitGame, while
 * pause and booster clicks raise OnUIClick, and pause also cancels the selected booster. Awake
 * injects dependencies through BuildUp, so they are in place before Start wires the handlers.
 */
using ValroNex.UI;
using System;
using Discord;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;
using ValroNex.Audio;
using ValroNex.Match3.UI;
using ValroNex.Rewards;
using ValroNex.Utils;

namespace ValroNex.Match3.View.UI
{
	[InjectableSceneObject]
	public class Match3UIController : BaseMonoBehaviour
	{
		[Dependency] protected Reference<Match3GameController> match3GameController;
		[Dependency] protected UiManager uiManager;
		[Dependency] protected Reference<EventInterceptionOverlay> eventInterceptionOverlay;

		public event Action OnUIClick;

		/// <summary>
		/// Each lookup casts with "as", so a missing panel or one of another type yields null here.
		/// </summary>
		private ValroNex.Match3.UI.Match3Interface InterfacePanel => uiManager.GetPanel("Match3InterfacePanel") as ValroNex.Match3.UI.Match3Interface;
		private Match3.UI.LevelInfo LevelInfoPanel => uiManager.GetPanel("LevelInfo") as Match3.UI.LevelInfo;
		private BoosterPhrase BoosterPhrasePanel => uiManager.GetPanel("BoosterPhrase") as BoosterPhrase;
		private ShufflePhrase ShufflePhrasePanel => uiManager.GetPanel("ShufflePhrase") as ShufflePhrase;
		private LevelCompletePhrase LevelComplete => uiManager.GetPanel("LevelComplete") as LevelCompletePhrase;
		private Match3GameController Match3GameController => match3GameController.Value;


		private void Awake()
		{
			BuildUp();
		}

		private void Start()
		{
			InterfacePanel.PausePanel.OnExitClick += OnExitClick;
			InterfacePanel.PausePanel.OnPauseClick += OnPauseClick;
			InterfacePanel.BoosterPanel.OnBoosterClick += OnBoosterClick;
		}

		#region API
		
		public void SetLevel()
		{
			InterfacePanel.LevelPanel.SetLevel();
		}
		
		public void MovesUpdate(int moves, bool notifyDanger = true)
		{
			InterfacePanel.MovesPanel.UpdateState(moves, notifyDanger);
		}
		
		/// <summary>
		/// The goal panel also receives the extra goal count, while LevelInfo is initialised with
		/// the goals before its start screen is shown, and onFinish is passed through.
		/// </summary>
		public void SetGoals(ReadOnlyArray<Goal> goals, int extraGoals, bool shouldShowStart, Action onFinish = null)
		{
			InterfacePanel.GoalPanel.SetGoals(goals, extraGoals);
			LevelInfoPanel.Initialize(goals);
			LevelInfoPanel.ShowStart(shouldShowStart, onFinish);
		}

		public void SetPassiveBoosters(Action boosterSpawn, Action onFinish = null)
		{
			BoosterPhrasePanel.ShowBoosterCount(boosterSpawn, onFinish);
		}
		
		public void ShowShufflePhrase()
		{
			ShufflePhrasePanel.Show();
		}
		
		public void UpdateTargets(int uiSpot, int delta)
		{
			InterfacePanel.GoalPanel.UpdateActualGoalsText(uiSpot, delta);
		}

		public void SetBoosters()
		{
			InterfacePanel.BoosterPanel.SetBoosters();
		}

		public void ShowConfirmExitWindow(string windowName, Action submit, Action cancel)
		{
			uiManager.ShowDialogWindow(windowName)
				.SetOnSubmitCallback(submit)
				.SetOnSubmitCallback(InterfacePanel.PausePanel.UnPause) // unpause becouse pause could be interrupted via back button
				.SetOnCancelCallback(cancel);
		}

		public void ShowRetryWindow(ReadOnlyArray<Goal> goals, bool hasHiddenObjects, int livesCount, Action submit, Action cancel)
		{
			// Goals, the hidden-objects flag and the current lives count travel to the retry
			// window as its Data object.
			var retryData = new Match3RetryWindow.Data()
			{
				goals = goals,
				hasHidden = hasHiddenObjects,
				oldLivesCount = livesCount,
			};
			uiManager.ShowDialogWindow("Match3_Retry", new WindowOptions() { Data = retryData })
				.SetOnSubmitCallback(submit)
				.SetOnCancelCallback(cancel);
		}

		public void ShowNoLivesWindow(Action submit, Action cancel, Action liveRestored)
		{
			// liveRestored is handed over as window Data rather than as a callback. The dialog's
			// own behaviour is then fetched and shown with its notify methods.
			var dialog = uiManager.ShowDialogWindow("Match3_NoLives", new WindowOptions() { Data = liveRestored })
				.SetOnSubmitCallback(submit)
				.SetOnCancelCallback(cancel)
				.GetBehaviour<ValroNex.User.UI.NoMoreLivesDialog>();
			dialog.ShowWindow(dialog.NotifySubmit, dialog.NotifyCancel);
		}
		
		public void ShowWinWindow(Match3RewardSet rewards, Action onSubmit)
		{
			uiManager.ShowDialogWindow("Match3_Win", new WindowOptions() { Data = rewards })
				.SetOnSubmitCallback(onSubmit);
		}

		public void ShowLoseWindow(Action buy, Action close, Action hide)
		{
			// The hide action is passed as window Data, buying maps to submit and closing maps to
			// cancel.
			uiManager.ShowDialogWindow("Match3_PlayOn", new WindowOptions() { Data = hide })
				.SetOnSubmitCallback(buy)
				.SetOnCancelCallback(close);
		}

		public void ShowEndingWindow(Action onComplete)
		{
			LevelInfoPanel.ShowEnding(onComplete);
		}

		public void ShowEventInterceptionOverlay()
		{
			// The overlay receives this controller's GameObject when shown.
			eventInterceptionOverlay.Value.Show(this.gameObject);
		}

		public void HideEventInterceptionOverlay()
		{
			eventInterceptionOverlay.Value.Hide();
		}

		public void ApplyBooster()
		{
			// The slot is refreshed first, then the booster selection is cleared.
			InterfacePanel.BoosterPanel.UpdateSlot();
			InterfacePanel.BoosterPanel.CancelSelected();
		}
		
		#endregion API
		
		private void OnExitClick()
		{
			Match3GameController.OnTryExitGame();
		}
		
		private void OnPauseClick()
		{
			InterfacePanel.BoosterPanel.CancelSelected();
			this.OnUIClick();
		}

		private void OnBoosterClick()
		{
			this.OnUIClick();
		}
		
		
		public static void ResetPauseTime()
		{
			Pause.ResetPauseTime();
		}

		/// <summary>
		/// Returns a fresh lookup, which is null when the panel is missing.
		/// </summary>
		public Match3Interface GetInterfacePanel()
		{
			return InterfacePanel;
		}
		
		public void HighlightBooster(ValroNex.Match3.Boosters.Info.BoosterType type)
		{
			InterfacePanel.BoosterPanel.HighlightBooster(type);
		}
		
		public void UpdateCoins(int newCoins)
		{
			InterfacePanel.CoinsPanel.UpdateCoinsCount(newCoins);
		}

		public void ShowLevelCompleteMessage()
		{
			LevelComplete.Show();
		}
	}
}
