using System;
using ValroNex.Farm;

namespace ValroNex.Farm.MapObjects.Buildings
{
	[Serializable]
	public class AnimalGridMask
	{
		public Point maskSize;
		public Point[] lockedPoints;
	}
}
