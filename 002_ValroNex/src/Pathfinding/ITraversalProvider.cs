/*
 * Per-path contract answering whether a node is traversable and its unsigned cost.
 */
using System;

namespace Pathfinding
{
	public interface ITraversalProvider
	{
		Boolean CanTraverse(Path path, GraphNode node);

		UInt32 GetTraversalCost(Path path, GraphNode node);
	}
}
