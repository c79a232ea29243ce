/*
 * Adds event resources and removes them; removal returns a bool.
 */
using ValroNex.Wishes;

namespace ValroNex.Events
{
	public interface EventResourceController
	{
		void AddResource(Resource res, int value);

		bool RemoveResource(Resource res, int value);
	}
}
