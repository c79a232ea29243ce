/*
 * Contract for the match controller: scene, match and level lifecycle callbacks, starting, winning
 * and losing a level, details of the last played level and retries, and the level dialog; it also
 * inherits all of IMatch3Lives.
 */
using System;
using ValroNex.Match3.Settings;

namespace ValroNex.Match3
{
	public interface IMatch3Controller : IMatch3Lives
	{
		/// <summary>
		/// Callbacks are settable Action properties, so assigning replaces an earlier handler while
		/// += adds one.
		/// </summary>
		Action OnSceneLoaded { get; set; }
		Action OnMatchLoaded { get; set; }
		Action OnMatchStarted { get; set; }
		
		/// <summary>
		/// OnLevelWon is the only lifecycle callback that carries a value, an int.
		/// </summary>
		Action<int> OnLevelWon { get; set; }
		Action OnLevelLose { get; set; }
		Action OnLevelQuit { get; set; }
		Action OnLevelStarted { get; set; }
		
		Match3Level StartedLevel { get; }
		/// <summary>
		/// A win takes its reward handler, extra coins, a moves count, the booster controller and a
		/// shuffle counter in one call.
		/// </summary>
		void WinStartedLevel(Wishes.Rewards.RewardHandler rewardHandler,
			int extraCoins, int moves, Boosters.BoosterController boosterController, int shuffleCounter);
		void GoToMatch();
		void StartLevel(Match3Level level, bool showLevelDialog);
		void LoseStartedLevel();
		
		Match3Level LastPlayedLevel { get; }
		int Attempts { get; }
		bool IsRetrying { get; }
		DifficultyLevel LevelDifficulty { get; }
		int LevelIndex { get; }
		
		/// <summary>
		/// cancel defaults to null, so the dialog can be shown without a cancel callback.
		/// </summary>
		void ShowMatchLevelDialog(Action cancel = null);

		void SetVictoryCallback(Action callback);
	}
}
