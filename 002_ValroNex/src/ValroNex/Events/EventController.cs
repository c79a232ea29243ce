/*
 * Activates an event and reports whether it is active.
 */
namespace ValroNex.Events
{
	public interface EventController
	{
		void Activate();

		bool IsActive();
	}
}
