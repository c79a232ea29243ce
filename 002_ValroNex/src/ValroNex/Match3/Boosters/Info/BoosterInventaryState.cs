/*
 * Holds a public, mutable dictionary from booster type to an integer, which starts empty.
 */
using System.Collections.Generic;

namespace ValroNex.Match3.Boosters.Info
{
	public class BoosterInventaryState
	{
		public Dictionary<BoosterType, int> boosters = new Dictionary<BoosterType, int>();
	}
}
