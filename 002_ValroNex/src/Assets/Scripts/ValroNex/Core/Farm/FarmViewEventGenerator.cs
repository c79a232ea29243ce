/*
 * Reports whether a source is always ready, and holds a settable three-state decision on launching
 * the queue.
 */
namespace ValroNex.Farm
{
	public interface FarmViewEventGenerator
	{
    bool IsGeneratorAlwaysReady { get; }
    QueueLaunchDecision CanLaunchQueue { get; set; }
	}
}
