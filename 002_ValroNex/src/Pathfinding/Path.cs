/*
 * Delegate type that takes a Path, for path callbacks.
 */
namespace Pathfinding
{
	public delegate void OnPathDelegate(Path p);
}
