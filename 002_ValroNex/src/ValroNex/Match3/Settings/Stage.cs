/*
 * A stage's setup: size, base field, premade content, conditions, boosters, goal and move counts,
 * difficulty with and without boosters, and a gravity display flag.
 */
using UnityEngine;

namespace ValroNex.Match3.Settings
{
	public interface Stage
	{
		Point Size { get; }
		Field BaseField { get; }
		Premade Premade { get; }
		Conditions Conditions { get; }
		Boosters Boosters { get; }
		int SimpleGoals { get; }
		int ExtraGoals { get; }
		int Moves { get; }

		int Difficulty { get; }
		int DifficultyWithBoosters { get; }
		bool ShowGravity { get; }
	}
}
