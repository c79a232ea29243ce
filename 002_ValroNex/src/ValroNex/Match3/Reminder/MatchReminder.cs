using Discord;

namespace ValroNex.Match3.Reminder
{
	// Whether the level waits for the player's move: from the end of a cascade until the game
	// ends, again after play is resumed.
	[InjectableObject(InjectableScope.Level)]
	public class MatchReminder
	{
		public bool WaitingForMove { get; private set; }

		public void OnCascadeFinished()
		{
			WaitingForMove = true;
		}

		public void FinishGame()
		{
			WaitingForMove = false;
		}

		public void ResumeGame()
		{
			WaitingForMove = true;
		}
	}
}
