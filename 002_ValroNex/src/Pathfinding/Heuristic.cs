/*
 * Heuristic choices, each pinned to an explicit value from 0 to 3.
 */
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding
{
	public enum Heuristic
	{
		Manhattan = 0,
		DiagonalManhattan = 1,
		Euclidean = 2,
		None = 3
	}
}
