/*
 * Line node with a direction, where GetNextPoint returns the neighbouring point in that direction
 * via Point.GetNextPointByDirection.
 */
using System.Collections.Generic;

namespace ValroNex.Match3
{
	public class GravityLineNode : LineNode
	{
		public Direction direction;

		public GravityLineNode(Point point, List<NodeType> types, bool isHole, Direction direction) : 
			base(point, types, isHole)
		{
			this.direction = direction;
		}

		public Point GetNextPoint()
		{
			return point.GetNextPointByDirection(direction);
		}
	}
}
