/*
 * Holds a point, its node types and a hole flag, storing the caller's types list as is.
 */
using System.Collections.Generic;

namespace ValroNex.Match3
{
	public class LineNode
	{
		public Point point;
		public List<NodeType> types;
		public bool isHole;

		public LineNode(Point point, List<NodeType> types, bool isHole)
		{
			this.point = point;
			this.types = types;
			this.isHole = isHole;
		}
	}
}
