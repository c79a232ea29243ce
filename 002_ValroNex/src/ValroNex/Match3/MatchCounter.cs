/*
 * Running match count for a dialog scope. It is zero on injection and after ClearMatchCount, and
 * it rises by any delta given, one by default, with no bounds.
 */
using UnityDI;
using Discord;
using ValroNex.Wishes;

namespace ValroNex.Match3
{
	[InjectableObject(Scope = InjectableScope.Dialog)]
	public class MatchCounter : IDependent
	{
		private int currentMatches;

		public void OnInjected()
		{
			Init();
		}

		void Init()
		{
			currentMatches = 0;
		}

		public void IncreaseMatchCount(int delta = 1)
		{
			currentMatches += delta;
		}

		public int GetCurrentMatchCount()
		{
			return currentMatches;
		}

		public void ClearMatchCount()
		{
			currentMatches = 0;
		}
	}
}
