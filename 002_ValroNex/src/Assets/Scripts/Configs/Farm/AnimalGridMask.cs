/*
 * Serializable footprint of a building on the animal grid: its size and blocked cells.
 */
using System;
using ValroNex.Farm;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm.MapObjects.Buildings
{
	[Serializable]
	public class AnimalGridMask
	{
		public Point maskSize;
		public Point[] lockedPoints;
	}
}
