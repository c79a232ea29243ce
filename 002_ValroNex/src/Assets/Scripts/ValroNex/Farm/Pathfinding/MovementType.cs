/*
 * Movement states with spaced values: standing 0, stopping 1, moving 10 and running 20.
 */
namespace ValroNex.Farm.Pathfinding
{
	public enum MovementType
	{
		Standing = 0,
		Stopping = 1,
		Moving = 10,
		Running = 20
	}
}
