/*
 * Bit flags that combine with |; for example, Tasks | DailyBonus = 1 | 4 = 5, and None is 0.
 */
using System;

namespace ValroNex.Farm.Aggregator
{
	[Flags]
	public enum AggregatorMode
	{
		None      = 0,
		Tasks     = 1 << 0,
		DailyQuest = 1 << 1,
    DailyBonus = 1 << 2
	}
}
