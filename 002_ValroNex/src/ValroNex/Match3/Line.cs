/*
 * A List of LineNode with no members of its own.
 */
using System.Collections.Generic;

namespace ValroNex.Match3
{
	public class Line : List<LineNode>
	{
		public Line()
		{
		}
	}
}
