/*
 * Plain data for lives: current and maximum lives (null when unset), restore timers, additional
 * lives, usedLivesLots, and infinite-lives status with its cooldown.
 */
using System.Collections.Generic;
using Discord;

namespace ValroNex.Match3.Info {
	public class Match3State { 

		public List<TimerData> liveRestoringTimers = null;
		public int? lives = null;
		public int? livesMax = null;

		public int additionalLives;
		public List<string> usedLivesLots; 

		public bool hasInfiniteLives;
		public TimerData infiniteLivesCooldownTimer = null;
		
	}

}
