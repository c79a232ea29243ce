/*
 * Serializable pair of board points recording where a chip move starts and ends.
 */
using UnityEngine;

namespace ValroNex.Match3
{
	[System.Serializable]
	public struct ChipMove
	{
		[SerializeField]
		public Point startPos;
		[SerializeField]
		public Point endPos;

		public ChipMove(Point start, Point end)
		{
			startPos = start;
			endPos = end;
		}
	}
}
