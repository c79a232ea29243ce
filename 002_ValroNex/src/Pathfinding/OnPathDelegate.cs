/*
 * Path lifecycle and result states, logging levels, and a per-graph callback delegate.
 */
namespace Pathfinding
{
	public enum PathState
	{
		Created,
		PathQueue,
		Processing,
		ReturnQueue,
		Returned
	}

	public enum PathCompleteState
	{
		NotCalculated,
		Error,
		Complete,
		Partial
	}

	public enum PathLog
	{
		None,
		Normal,
		Heavy,
		InGame,
		OnlyErrors
	}

	public delegate void OnGraphDelegate(NavGraph graph);
}
