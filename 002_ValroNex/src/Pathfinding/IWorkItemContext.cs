/*
 * Context contract for work items to queue or ensure a flood fill.
 */
namespace Pathfinding
{
	public interface IWorkItemContext
	{
		void QueueFloodFill();

		void EnsureValidFloodFill();
	}
}
