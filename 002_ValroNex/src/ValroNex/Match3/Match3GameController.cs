/*
 * Runs one match-3 level in the scene. Start builds the field, the booster controller and the UI,
 * then starts a coroutine that ticks every 0.1 seconds. While processing is on, each tick runs
 * Process: matches, falling, shifting, idle detection, shuffling, end detection and the final
 * cascade. Otherwise the tick only settles and drops chips. After either branch it raises onTick
 * and fires the one-shot nextIdleTick batch once all animations finish. The end of a level passes
 * through GameOver, the final-cascade launcher and FinishGame, then into win reporting or a chain
 * of lose, retry, no-lives and confirm-exit windows. Swaps, boosters and new matches clear the
 * shared idleField flag so the next settled board is examined again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Discord;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;
using ValroNex.Audio;
using ValroNex.Common;
using ValroNex.Extensions;
using ValroNex.Match3.Animal;
using ValroNex.Match3.Animal.Little;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Boosters.Prompter;
using ValroNex.Match3.GameController;
using ValroNex.Match3.View;
using ValroNex.Match3.View.Chip;
using ValroNex.Match3.View.UI;
using ValroNex.SceneLoading;
using ValroNex.Triggers;
using ValroNex.User;
using ValroNex.Wishes;
using ValroNex.Wishes.Reward;

namespace ValroNex.Match3 {
	
	[InjectableSceneObject]
	public class Match3GameController : BaseMonoBehaviour {

		[Dependency]
		protected UserController user;

		[Dependency]
		private SceneTransfer sceneTransfer;

		[Dependency]
		protected TriggerSystem triggerSystem;

		[Dependency]
		protected AudioManager audioManager;
		
		[Dependency]
		protected IMatch3Controller match3Controller;

		[Dependency]
		private Match3LivesController livesCtrl;

		[Dependency]
		private SceneLoader sceneLoader;

		[Dependency]
		protected Reference<ViewController> viewController;

		[Dependency]
		protected Reference<Match3InputController> inputController;

		[Dependency]
		protected Reference<Match3UIController> match3UIController;

		[Dependency]
		private RewardProvider rewardProvider;

		[Dependency]
		protected Settings.Match3Settings settings;

		[Dependency]
		protected PossibleMoves.PossibleMoveCalculator possibleMoves;
		
		[Dependency]
		protected Reference<Match3AnimalBehaviour> matchAnimal;

		[Dependency]
		protected Reference<BoosterPrompter> boosterPrompter;

		[Dependency]
		private Reference<Match3.Reminder.MatchReminder> reminder;

		[Dependency]
		protected Kontagent kontagent;

		[Dependency]
		protected PlacementIntegrator placements;

		[Dependency]
		private Reference<MatchCounter> matchCounter;

		[Dependency]
		protected EventReporter eventReporter;
		
		/// <summary>
		/// Created in Start, so GameState, IsFieldIdle and Process all need Start to have run.
		/// </summary>
		private FieldController fieldController;
		/// <summary>
		/// Marks that the current settled board has already been handled. Swaps, successful
		/// boosters, new matches and ResetStates clear it.
		/// </summary>
		private bool idleField;
		/// <summary>
		/// Set by GameOver and cleared only by ResetStates after extra moves. It blocks shifting
		/// mechanics, shuffling, a repeat GameOver and the cascade-end UI.
		/// </summary>
		private bool gameOver;
		private bool gameStarted;
		private int startedLevelIndex;
		/// <summary>
		/// Coins from cheap coins in CollectCoin. It is zeroed when the final cascade launches and
		/// passed to WinStartedLevel.
		/// </summary>
		private int extraCoins;
		/// <summary>
		/// Counts only shuffles that return Success. The value is sent with the win report and the
		/// lose log.
		/// </summary>
		private int shuffleCounter;
		private Boosters.BoosterController boosterController;

		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscribers does not hit
		/// null.
		/// </summary>
		public event System.Action
			OnCascadeFinished = () => { };

		public event System.Action
			onTick = () => { };
		/// <summary>
		/// One-shot queue. GameLoop sets it to null before invoking it, so handlers added during
		/// the call wait for the next idle tick. Adding to a null delegate is valid in C#.
		/// </summary>
		public event System.Action
			nextIdleTick = () => { };

		public event System.Action<bool>
			OnGameOver = success => { };

		private ViewController FieldViewController {
			get {
				return viewController.Value;
			}
		}

		private Match3InputController InputController {
			get {
				return inputController.Value;
			}
		}

		private Match3UIController Match3UIController {
			get {
				return match3UIController.Value;
			}
		}

		protected Match3Animal MatchAnimal {
			get {
				return matchAnimal.Value;
			}
		}

		public MatchCounter MatchCounter {
			get {
				return matchCounter.Value;
			}
		}

		private FinalCascadeLauncher finalCascade;

		public Field Field {
			get;
			private set;
		}

		/// <summary>
		/// The board counts as settled only when no bonus is activated, no cell is blocked, all
		/// animations have finished and no matches are pending.
		/// </summary>
		public bool IsFieldIdle {
			get {
				return Field.NoActivatedBonuses && 
					Field.NoBlockedCells &&
					FieldViewController.AllAnimationsFinished && 
					!fieldController.HasMatches;
			}
		}

		private bool ShouldPromptBooster {
			get;
			set;
		}

		protected BoosterPrompter BoosterPrompter {
			get {
				return boosterPrompter.Value;
			}
		}

		public bool FinalCascadeLaunched {
			get;
			private set;
		}

		/// <summary>
		/// Read once per level in Initialize from the started level index.
		/// </summary>
		private bool shouldShowCoinsOnFinish;

		/// <summary>
		/// Holds the single game-loop coroutine. StartProcessing starts it only once and afterwards
		/// only toggles process.
		/// </summary>
		private Coroutine gameLoop;
		
		private bool process;
		
		/// <summary>
		/// Remaining moves captured by GameOver and later passed to WinStartedLevel.
		/// </summary>
		private int moves;
		
		private GameState GameState {
			get {
				return fieldController.GameState;
			}
		}

		private void Awake () {
			BuildUp();
		}

		/// <summary>
		/// fieldController must exist before the booster controller and Initialize use it. The
		/// theme music waits for the first tick on which all animations have finished.
		/// </summary>
		private void Start () {
			fieldController = new FieldController();
			boosterController = new Boosters.BoosterController(fieldController);
			Initialize();
			CommandHandlers.RegisterCommandHandlers(this);
			nextIdleTick += PlayMatch3Theme;
		}

		void OnDestroy(){
			CommandHandlers.UnregisterCommandHandlers(this);
		}
		
		/// <summary>
		/// Unsubscribes itself, so it runs once. gameStarted gates input in Process.
		/// </summary>
		private void StartGame () {
			gameStarted = true;
			match3Controller.OnMatchStarted -= StartGame;
		}
		
		/// <summary>
		/// Field is assigned before the view is initialised, and finalCascade is created before
		/// StartProcessing, because Process calls finalCascade.Process on every tick.
		/// </summary>
		private void Initialize () {
			Field = fieldController.ActiveField;
			FieldViewController.Initialize(Field);
			FieldViewController.SetShowingGravityState(Field.ShowGravity);
			fieldController.GenerateField();
			ActivateFinalCascade();
			idleField = false;
			startedLevelIndex = match3Controller.LevelIndex;
			Match3UIController.MovesUpdate(GameState.Moves, true);

			match3Controller.OnMatchStarted += StartGame;
			
			// Handed to SetGoals. When it runs, it may show the retry booster hint, then passes
			// passive booster application and the current OnMatchStarted to the UI.
			System.Action onRflOpened = () => {
				OnRetryLevel();
				Match3UIController.SetPassiveBoosters(boosterController.ApplyPassiveBoosters, match3Controller.OnMatchStarted);
			};
			Match3UIController.SetGoals(GameState.AllGoals, Field.GetExtraGoalsStatus(), settings.ShowGoalList(startedLevelIndex), onRflOpened);
			Match3UIController.SetLevel();
			Match3UIController.SetBoosters();
			// Decided once per level from the number of attempts.
			ShouldPromptBooster = settings.ShouldPromptBooster(match3Controller.Attempts);
			
			OnLoaded();
			StartProcessing();
			shouldShowCoinsOnFinish = settings.ShowReward(startedLevelIndex);
		}

		private void OnLoaded() {
			if(match3Controller.OnMatchLoaded != null)
				match3Controller.OnMatchLoaded();
		}

		private void StartProcessing() {
			process = true;
			if (gameLoop == null) {
				gameLoop = StartCoroutine (GameLoop ());
			}
		}

		private void StopProcessing() {
			process = false;
		}

		/// <summary>
		/// One WaitForSeconds instance is reused for every tick.
		/// </summary>
		IEnumerator GameLoop() {
			WaitForSeconds tick = new WaitForSeconds(0.1f);
			for (;;) {
				if (process) {
					Process();
				} else {
					// With processing off, for example while an ending or lose window is open,
					// chips still settle and fall, but no matches, timers or end checks run.
					Field.FinalizeChipsStates ();
					Field.FinalizeChipsStatesMoves ();
					fieldController.FallChips ();
				}

				onTick();
				
				// The null check matters because the queue is emptied after each batch.
				if (FieldViewController.AllAnimationsFinished && nextIdleTick != null) {
					var temp = nextIdleTick;
					nextIdleTick = null;
					temp();
				}
				yield return tick;
			}
		}

		/// <summary>
		/// Order matters. Chip states are settled and matches found before destroyed chips are
		/// counted and chips fall. Idle checks, end detection and the final cascade run on the
		/// resulting board.
		/// </summary>
		private void Process() {
			Field.FinalizeChipsStates();
			fieldController.CollectExtraResource();
			fieldController.CheckTimers();
			CheckMatches();
			
			fieldController.CountDestroyedChips();
			fieldController.FallChips();
			if (!gameOver) {
				fieldController.ProcessShiftingMechanics();
			}
			Field.FinalizeChipsStatesMoves();
			// Move triggers and bush spawning happen only on a settled board.
			if (IsFieldIdle) {
				fieldController.CheckMoveTriggers();
				fieldController.SpawnBush();
			}
			// Runs once per settled period. If a swap exists, the cascade end is reported. If none
			// exists before game over, the board is shuffled, and NoMoves or NoChips forces a
			// loss. Any other result leaves idleField false, so the search repeats on the next
			// settled tick.
			if (IsFieldIdle && !idleField) {
				MatchLine matchLine = possibleMoves.FindBestSwap(Field);
				if (!matchLine.IsEmpty) {
					idleField = true;
					MatchCounter.ClearMatchCount();
					NotifyCascadeFinished(matchLine);
				} else if (!gameOver) {
					ShuffleResult shuffledChips = Shuffle();
					if (shuffledChips == ShuffleResult.NoMoves || shuffledChips == ShuffleResult.NoChips) {
						ForceLose();
					}
				}
			}
			// GameOver fires only once, while the final cascade has not started. Clearing
			// idleField lets the idle block run again afterwards.
			if (!gameOver && GameState.Finished && IsFieldIdle && !FinalCascadeLaunched) {
				GameOver();
				idleField = false;
				reminder.Value.FinishGame();
			}
			
			finalCascade.Process(Field);
			// On a settled board, a win blocks further matches and launches the final cascade. A
			// loss goes to FinishGame, which stops processing so this branch does not repeat.
			if (IsFieldIdle && !FinalCascadeLaunched) {
				if (GameState.Win) {
					FinalCascadeLaunched = true;
					fieldController.BlockMatches();
					finalCascade.Launch(Field);
				} else if (GameState.Lose) {
					FinishGame();
				}
			}
			// Input is open only after the match has started, while no chips are shuffled, and
			// until the game state is finished.
			InputController.AllowedInput = gameStarted && !Field.HasShuffledChips && !GameState.Finished;
		}

		/// <summary>
		/// The activated launcher gets two callbacks: AnimationTaskComplete(LaunchFinalCascade) and
		/// FinishGame.
		/// </summary>
		[CommandHandler]
		public void ActivateFinalCascade() {
			finalCascade = new ActivatedFinalCascadeLauncher(() => AnimationTaskComplete(LaunchFinalCascade), FinishGame);
		}

		[CommandHandler]
		public void DeactivateFinalCascade() {
			// Ignored once the game state is finished. Otherwise the launcher's only callback
			// shows the ending window and then runs FinishGame.
			if (!GameState.Finished) {
				finalCascade = new DeactivatedFinalCascadeLauncher(() => AnimationTaskComplete(FinishGame));
			}
		}

		/// <summary>
		/// Stops processing, then queues the ending window, the input overlay and the completion
		/// music for the first tick after animations finish. onFinish is what the ending window
		/// calls.
		/// </summary>
		private void AnimationTaskComplete(System.Action onFinish) {
			StopProcessing ();	
			nextIdleTick += () => {
				Match3UIController.ShowEndingWindow (onFinish);
				Match3UIController.ShowEventInterceptionOverlay();
				PlayTaskCompleteSound ();
			};
		}

		private void PlayTaskCompleteSound() {
			audioManager.PlayMusicOnce ("match3_level_complete");
		}
		
		/// <summary>
		/// Zeroing extraCoins means only coins collected during the cascade reach the win report.
		/// Processing restarts so the cascade can play out.
		/// </summary>
		private void LaunchFinalCascade() {
			FinalCascadeLaunched = true;
			ShowCoinsPanel();
			extraCoins = 0;
			StartProcessing();
		}
		
		private void ShowCoinsPanel() {
			if(ShouldShowCoinsPanel()) {
				var coinsPanel = Match3UIController.GetInterfacePanel().CoinsPanel;
				coinsPanel.ShowPanel();
			}
		}
		
		private bool ShouldShowCoinsPanel() {
			return shouldShowCoinsOnFinish;
		}

		/// <summary>
		/// A win reports the reward data and resets the fail counter. A forced loss goes straight
		/// to LoseGame. Any other ending logs a fail placement and opens the lose window, which
		/// offers extra moves.
		/// </summary>
		private void FinishGame() {
			StopProcessing();
			var state = GameState;
			Match3UIController.HideEventInterceptionOverlay();
			if (state.Win) {
				match3Controller.WinStartedLevel(rewardProvider.RewardHandler, extraCoins, moves, boosterController, shuffleCounter);
				user.ResetFailLevelCounter();
			} else if (state.ForceLose) {
				LoseGame();
			} else {
				placements.LogPlacement(KontagentIntegrator.Placement_LevelFail);
				ShowLoseWindow();
			}
		}

		private void ShowLoseWindow() {
			Match3UIController.ShowLoseWindow(BuyMovesBooster, OnLoseWindowCancel, () => boosterController.UseMovesBooster());
		}

		/// <summary>
		/// For the snow event level, a confirmation comes first; cancelling it reopens the lose
		/// window. Other level types lose immediately.
		/// </summary>
		private void OnLoseWindowCancel() {
			switch (GetCurrentLevelType()) {
				case LevelType.SnowAdventureEvent: {
					Match3UIController.ShowConfirmExitWindow(GetConfirmationWindowName(), () => LoseGame(false), ShowLoseWindow);
					break;
				}
				default: {
					LoseGame(false);
					break;
				}
			}
		}

		/// <summary>
		/// GameOver records moves and notifies listeners before processing stops. The loss is then
		/// reported as a fail, not an abandon.
		/// </summary>
		private void ForceLose() {
			GameOver();
			StopProcessing();
			LoseGame(false);
		}

		/// <summary>
		/// Only Medium and Large cascades trigger an animal reaction. Other sizes only end the
		/// count.
		/// </summary>
		private void CountDestoryedChips() {
			fieldController.EndDestroyedChipsCount();
			switch (fieldController.GetCascadeSize()) {
			case CascadeSize.Medium:
				MatchAnimal.OnMediumCascadeFinished();
				break;
			case CascadeSize.Large:
				MatchAnimal.OnLargeCascadeFinished();
				break;
			}
		}
		
		/// <summary>
		/// Cascade-end UI and hints run only before game over. Counting, the trigger and
		/// OnCascadeFinished always run.
		/// </summary>
		private void NotifyCascadeFinished(MatchLine possibleMove) {
			if (!gameOver) {
				FieldViewController.CascadeFinished(possibleMove);
				FindBoosterPrompts();
				reminder.Value.OnCascadeFinished();
			}
			CountDestoryedChips();
			triggerSystem.NotifyEventHappened(TriggerEvents.cascade_finished, 1);
			OnCascadeFinished();
		}

		/// <summary>
		/// Ignored during scene loading. Processing stops first so the board freezes. With no move
		/// made, the life is restored and the level quits without a loss. If ShouldLeaveLive is
		/// true, the level is lost as an abandon. Otherwise a confirmation asks first, and
		/// cancelling resumes the game.
		/// </summary>
		public void OnTryExitGame() {
			if (sceneLoader.IsAnySceneLoadingRightNow) {
				return;
			}
			
			StopProcessing();
			bool movesNotDone = GameState.NoMoveDone;
			if (movesNotDone) {
				Match3UIController.ResetPauseTime ();
				livesCtrl.RestoreLife();
				QuitMatch3();
				match3Controller.OnLevelQuit.TryInvoke();
			} else if(livesCtrl.ShouldLeaveLive()) {
				LoseGame(true);
			} else {
				Match3UIController.ShowConfirmExitWindow (GetConfirmationWindowName (), () => LoseGame(true), ResumeGame);
			}
		}

		/// <summary>
		/// Stores DoneCount divided by TotalCount under the resource name, for example 3 of 4 gives
		/// 0.75. A TotalCount of 0 gives Infinity or NaN, and a repeated resource makes
		/// Dictionary.Add throw.
		/// </summary>
		private static void AddResourceGoalToDictionary(ResourceGoal goal, Dictionary<string,float> dictionary) {
			if (goal.Resource != Resource.Nothing) {
				dictionary.Add(goal.Resource.ToString(), (float)goal.DoneCount / (float)goal.TotalCount);
			}
		}

		/// <summary>
		/// Reports the loss, logs goal closeness and used boosters, and raises the fail counter. It
		/// then shows either the confirm window or the no-lives or retry flow.
		/// </summary>
		private void LoseGame(bool playerEndLevel = false) {
			match3Controller.LoseStartedLevel();
			triggerSystem.NotifyEventHappened(TriggerEvents.match3_lost, 1);
			var logInfo = new LevelEndInfo {
				closeness = new Dictionary<string, float>(),
				usedBoosters = boosterController.GetUsedBoostersData(),
				progressInfo = new KAMatch3ProgressInfo {
					shuffle_counter = shuffleCounter
				}
			};

			// Closeness is the fraction of each goal completed, for example 6 of 10 gives "simple"
			// 0.6. Goals with Resource.Nothing are left out.
			var goal = GameState.SimpleGoal;
			if (goal.Resource != Resource.Nothing) {
				logInfo.closeness.Add("simple", (float)goal.DoneCount / (float)goal.TotalCount);
			}
			goal = GameState.ExtraGoal;
			if (goal.Resource != Resource.Nothing) {
				logInfo.closeness.Add("extra", (float)goal.DoneCount / (float)goal.TotalCount);
			}

			string failStatus = playerEndLevel ? "abandon" : "fail";
			kontagent.LogEvent("progression", "level", failStatus, "end", 0, logInfo);
			eventReporter.LogEvent(GameEvent.CompleteLevelEvent, new CompleteLevelEventInfo() {
				level = startedLevelIndex,
				result = false
			});
			
			user.IncrementFailLevelCounter();
			match3Controller.OnLevelLose.TryInvoke();
			
			// Confirming starts the level dialog and resets pause time. Cancelling resumes
			// processing.
			if (livesCtrl.ShouldLeaveLive()) {
				Match3UIController.ShowConfirmExitWindow (GetConfirmationWindowName (), () => {
					ShowStartMatchDialog ();
					Match3UIController.ResetPauseTime ();
				}, ResumeGame);
			} else {
				OnLoseGame ();
			}
		}

		private void ResumeGame() {
			StartProcessing();
		}

		/// <summary>
		/// Zero lives leads to the no-lives window, whose buy-life callback re-enters this method
		/// to check the count again. Otherwise the retry window may show.
		/// </summary>
		private void OnLoseGame() {
			if (livesCtrl.Lives == 0) {
				placements.LogPlacement(KontagentIntegrator.Placement_LivesZero);
				ShowNoLivesWindow();
			} else {
				TryToShowRetryWindow();
			}
		}

		/// <summary>
		/// Only Default levels get a retry window. Other types show nothing here.
		/// </summary>
		private void TryToShowRetryWindow() {
			if(NeedShowRetryWindow()) {
				ShowRetryWindow();
			}
		}

		private void ShowRetryWindow() {
			Match3UIController.ShowRetryWindow(
				GameState.AllGoals,
				fieldController.ActiveField.HasHiddenObjects,
				livesCtrl.OldLivesCount,
				ShowStartMatchDialog,
				QuitMatch3);
		}

		private bool NeedShowRetryWindow() {
			return GetCurrentLevelType() == LevelType.Default;
		}

		private LevelType GetCurrentLevelType() {
			return match3Controller.StartedLevel.Type;
		}

		private void ShowNoLivesWindow() {
			Match3UIController.ShowNoLivesWindow(() => {
				livesCtrl.DialogBuyLife(OnLoseGame);
			}, QuitMatch3, TryToShowRetryWindow);
		}

		/// <summary>
		/// The snow event level uses its own confirmation name. All other types share the default
		/// one.
		/// </summary>
		private string GetConfirmationWindowName() {
			switch (GetCurrentLevelType()) {
				case LevelType.SnowAdventureEvent: {
					return "EventProgressRollback";
				}
				default: {
					return "Match3_ConfirmExit";
				}
			}
		}

		private void ShowStartMatchDialog() {
			match3Controller.ShowMatchLevelDialog(QuitMatch3);
		}
		
		/// <summary>
		/// A quit placement is logged only when moves remain and the level is not won.
		/// </summary>
		private void QuitMatch3() {
			if (GameState.Moves > 0 && !GameState.Win) {
				placements.LogPlacement(KontagentIntegrator.Placement_LevelQuit);
			}
			sceneTransfer.GoToPlayerLocation();
			viewController.Value.StopAllAnimations();
		}

		/// <summary>
		/// Clearing idleField makes the next settled board run the best-swap search again.
		/// </summary>
		public void TrySwap(Point from,	Point to) {
			fieldController.TrySwap(from, to);
			idleField = false;
		}
		
		/// <summary>
		/// Uses up one move per successful swap and refreshes the counter.
		/// </summary>
		public void NotifySwap(Point from, Point to) {
			MatchAnimal.OnSwap();
			fieldController.NotifySwap(from, to);
			GameState.Moves -= 1;
			Match3UIController.MovesUpdate(GameState.Moves, true);
			triggerSystem.NotifyEventHappened(TriggerEvents.match3_swap_successful, 1);
			audioManager.PlaySound("chip_switch_success");
		}
		
		private void BuyMovesBooster() {
			boosterController.BuyMovesBooster(OnBuyMoves);
		}
		
		/// <summary>
		/// On success, ResetStates clears gameOver so the game can end again when the new moves run
		/// out. On failure FinishGame runs; with the same lose state, that reopens the lose window.
		/// </summary>
		private void OnBuyMoves(bool success) {
			if (success) {
				MatchAnimal.OnContinuePlay();
				Match3UIController.MovesUpdate(GameState.Moves, true);
				ResetStates();
				reminder.Value.ResumeGame();
			} else {
				FinishGame();
			}
		}
		
		/// <summary>
		/// idleField is cleared only when the booster was actually applied.
		/// </summary>
		public bool ApplySwapChipsBooster(Point from, Point to) {
			bool result = boosterController.ApplySwapChipsBooster(from, to);
			if (result) {
				idleField = false;
			}
			return result;
		}

		/// <summary>
		/// Adds one moves booster and applies it at once, then resumes the game as a purchase does.
		/// </summary>
		public void ApplyWheelFortuneBooster() {
			boosterController.Add(BoosterType.Moves, 1);
			boosterController.ApplyMovesBooster();
			Match3UIController.MovesUpdate(GameState.Moves, true);
			ResetStates();
			reminder.Value.ResumeGame();
		}

		public bool ApplyColorBombBooster(Point point) {
			bool result = boosterController.ApplyColorBombBooster(point);
			if (result) {
				idleField = false;
			}
			return result;
		}

		public bool ApplyDeleteChipBooster(Point point) {
			bool result = boosterController.ApplyDeleteChipBooster(point);
			if (result) {
				idleField = false;
			}
			return result;
		}

		/// <summary>
		/// Lets idle detection and GameOver run again and restarts processing.
		/// </summary>
		private void ResetStates() {
			idleField = false;
			gameOver = false;
			StartProcessing();
		}

		private void FindBoosterPrompts() {
			if(ShouldPromptBooster) {
				var prompt = BoosterPrompter.Search(fieldController.ActiveField);
				ShowBoosterPrompt(prompt);
			}
		}

		private void ShowBoosterPrompt(BoosterPromptResult prompt) {
			// A prompt appears only if it is not the default value and the level offers that
			// booster.
			if (!prompt.IsDefault && LevelHasBooster(prompt.type)) {
				MatchAnimal.OnBoosterHint();
				FieldViewController.HighlightCell(prompt.point);
				Match3UIController.HighlightBooster(prompt.type);

				var hintPanel = Match3UIController.GetInterfacePanel().HintPanel;
				hintPanel.ShowBoosterTextHint();
			}
		}

		/// <summary>
		/// The retry hint needs no selected boosters, at least one earlier attempt and a level that
		/// offers the retry booster.
		/// </summary>
		private void OnRetryLevel() {
			if (match3Controller.StartedLevel.SelectedBoosters.Count == 0 && 
			    match3Controller.Attempts > 0 &&
			    LevelHasBooster(settings.RetryBooster)) {
				ShowRetryPrompt();
			}
		}

		private void ShowRetryPrompt() {
			MatchAnimal.OnBoosterHint();
			Match3UIController.HighlightBooster(settings.RetryBooster);

			var hintPanel = Match3UIController.GetInterfacePanel().HintPanel;
			hintPanel.ShowRetryBoosterHint();
		}

		private bool LevelHasBooster(BoosterType type) {
			return fieldController.ActiveField.HasActiveBooster(type);
		}
		
		/// <summary>
		/// Deactivates the final cascade first, so the win leads through the ending window straight
		/// to FinishGame.
		/// </summary>
		[CommandHandler(Name = "Match3Win")]
		public void DebugWin () {
			DeactivateFinalCascade();
			GameState.GameWin();
		}

		[CommandHandler(Name = "Match3Lose")]
		public void DebugLose () {
			GameState.GameLose(false);
		}
		
		[CommandHandler(Name = "Match3AddMoves")]
		public void DebugAddMoves () {
			GameState.Moves += 5; 
			Match3UIController.MovesUpdate(GameState.Moves, true);
		}		
		
		/// <summary>
		/// DebugWin swaps in the deactivated launcher, and ActivateFinalCascade swaps the full
		/// launcher back in before it is processed once.
		/// </summary>
		[CommandHandler(Name = "FinalCascadeStart")]
		public void StartFinalCascade () {
			DebugWin();
			ActivateFinalCascade();
			idleField = false;
			finalCascade.Process(fieldController.ActiveField);
		}

		[CommandHandler]
		public ShuffleResult Shuffle() {
			ShuffleResult shuffled = fieldController.ShuffleChips();
			if (shuffled == ShuffleResult.Success) {
				shuffleCounter++;
				Match3UIController.ShowShufflePhrase();
			}
			return shuffled;
		}

		/// <summary>
		/// Cheap coins add CoinsForExtraMove to extraCoins, so with 5 per coin, three coins give
		/// 15. Expensive coins add nothing here but display RewardCoinDivider.
		/// </summary>
		public void CollectCoin(bool isExpensive) {
			if (!isExpensive) {
				extraCoins += settings.CoinsForExtraMove;
			}
			int coinsToShow = isExpensive ? settings.RewardCoinDivider : settings.CoinsForExtraMove;
			Match3UIController.UpdateCoins(coinsToShow);
		}

		[CommandHandler]
		public void AddBooster(BoosterType type, int count) {
			boosterController.Add(type, count);
		}

        private void PlayMatch3Theme() {
			audioManager.PlayMusic("match3_theme");
		}
		
		public bool MechanicsLocked {
			get {
				return fieldController.MechanicsLocked;
			}
		}

		public void LockMechanics(bool newLock) {
			fieldController.LockMechanics(newLock);
		}
		
		public bool SwapLocked {
			get {
				return fieldController.SwapLocked;
			}
		}

		public void LockSwap(bool newLock) {
			fieldController.LockSwap(newLock);
		}

		[CommandHandler]
		private void EnableChipFX(bool enable) {
			// Finds the ChipFX components in the scene and switches each one on or off.
			ChipFX[] chipfxs = FindObjectsOfType<ChipFX>();
			foreach (ChipFX chipFX in chipfxs) {
				chipFX.Enable(enable);
			}
		}

		/// <summary>
		/// Captures the remaining moves before FinishGame passes them on, and signals the outcome
		/// to the field controller and OnGameOver.
		/// </summary>
		private void GameOver() {
			gameOver = true;
			moves = GameState.Moves;
			var success = GameState.Win;
			fieldController.OnGameOver(success);
			OnGameOver.TryInvoke(success);
		}

		private void CheckMatches() {
			var anyMatchesFound = fieldController.CheckMatches();
			if(anyMatchesFound) {
				idleField = false;
			}
		}

		/// <summary>
		/// Reads coordinates in groups of four (x1, y1, x2, y2). Leftover values are ignored, so 9
		/// values make two swaps.
		/// </summary>
		[CommandHandler]
		void TrySwap(params int[] coords){
			int max = coords.Length / 4;
			for (int i = 0; i < max; i++) {
				int x1 = i * 4;
				int y1 = i * 4 + 1;
				int x2 = i * 4 + 2;
				int y2 = i * 4 + 3;

				Point from = new Point(coords[x1], coords[y1]);
				Point to = new Point(coords[x2], coords[y2]);
				TrySwap(from, to);
			}
		}
		
	}

}
