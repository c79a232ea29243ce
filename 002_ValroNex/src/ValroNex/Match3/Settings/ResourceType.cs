/*
 * Serializable resource kinds: NOTHING is 0, COINS 1 and BOX 3, with no member at 2.
 */
using System;

namespace ValroNex.Match3.Settings
{
	[Serializable]
	public enum ResourceType
	{
		NOTHING,
		COINS,
		BOX = 3,
	}
}
