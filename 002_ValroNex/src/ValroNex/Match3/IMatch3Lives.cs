/*
 * Lives handling: current, previous and maximum counts, a refill timer, losing and restoring
 * lives, extra lives tied to a lot id, buy and no-lives dialogs, and a timed infinite-lives mode
 * with its own timer.
 */
using System;
using Discord;

namespace ValroNex.Match3
{
	public interface IMatch3Lives
	{
		int Lives { get; set; }		
		int OldLivesCount { get; }
		int MaxLives { get; }
		TimerData TimerData();
		/// <summary>
		/// TryLoseLife and ApplyInfiniteLives return a bool instead of throwing, so callers must
		/// check the result.
		/// </summary>
		bool TryLoseLife();
		void RestoreLife();
		void RestoreAllLives();		
		void AddAdditionalLife(int count, string lotId);		
		bool IsLifeLotBought(string key);		
		void DialogBuyLife(Action exit);
		void ShowNoMoreLivesDialog(Action exit = null);
		bool ShouldLeaveLive();		
		bool ApplyInfiniteLives(TimeSpan time);
		
		bool HasInfiniteLives { get; }
		TimerData InfiniteLivesTimer { get; }
	}
}
