/*
 * Graph contract that hands its nodes to a caller-supplied action.
 */
using System;

namespace Pathfinding
{
	public interface INavmesh
	{
		void GetNodes(Action<GraphNode> del);
	}
}
