/*
 * Trigger block statuses, INACTIVE at zero and so the default.
 */
namespace ValroNex.Triggers
{
	public enum BlockStatus
	{
		INACTIVE,
		NOT_STARTED,
		IN_PROGRESS,
		FINISHED,
		ACTIVE
	}
}
