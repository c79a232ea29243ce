using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.Match3.FieldMechanics.Roads
{
	// A road of lilies: the cells, in the order the lilies move along them.
	[Serializable]
	public class RoadSettings : ICloneable
	{
		[SerializeField]
		public List<Point> points = new List<Point>();

		public object Clone()
		{
			return new RoadSettings { points = new List<Point>(points) };
		}
	}

	public enum RoadDirection
	{
		Down,
		Up,
		Left,
		Right
	}
}
