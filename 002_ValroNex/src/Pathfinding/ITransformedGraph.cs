/*
 * Marks a graph that exposes a GraphTransform through its transform property.
 */
using Pathfinding.Util;

namespace Pathfinding
{
	public interface ITransformedGraph
	{
		GraphTransform transform
		{
			get;
		}
	}
}
