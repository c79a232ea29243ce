/*
 * Identifies blockers by BuildingType and splits the conditions for removing one into money,
 * animal-count and adjacency checks. The removal attempt itself returns its result as a bool.
 */
using ValroNex.Farm.Info;

namespace ValroNex.Farm
{
	public interface FarmControllerBlockerHandler
	{
    bool IsBlocker( BuildingType blockerId );

    bool IsEnoughMoneyToRemoveBlocker( BuildingType blockerId );

    bool IsEnoughAnimalsCountToRemoveBlocker( BuildingType blockerId );

    bool IsAdjacentBlockersRemoved( BuildingType blockerId );

    bool TryToRemoveBlocker( BuildingType blockerId );
	}
}
