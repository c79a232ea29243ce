/*
 * A dropped item with its chip type, a settable move number, and the points where it spawns.
 */
using System;

namespace ValroNex.Match3
{
	public interface DropItem
	{
		ChipType Type { get; }
		int MoveNumber { get; set; }
		Point[] Spawns { get; set; }
	}
}
