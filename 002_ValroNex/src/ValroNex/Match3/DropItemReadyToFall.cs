/*
 * Pairs a chip with its spawn points; Spawns can only be set by the constructor.
 */
using UnityEngine;

namespace ValroNex.Match3
{
	public struct DropItemReadyToFall
	{
		public Chip chip;

		public Point[] Spawns { get; private set; }

		public DropItemReadyToFall(Chip chip, Point[] spawns)
		{
			this.chip = chip;
			Spawns = spawns;
		}
	}
}
