/*
 * Adds buildings by type at a Point that comes from the Match3 namespace, and removes them by
 * their info with two follow-up callbacks. It also exposes the current buildings and two upgrade
 * events.
 */
using System;

using ValroNex.Farm.Info;
using ValroNex.Utils;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm
{
	public interface FarmControllerBuildingHandler
	{
		event Action<string> BuildingUpgrade;
		event Action<BuildingType> BuildingUpgradeStarted;

    void RemoveBuilding( BuildingInfo buildingInfo, Func<bool> doAfterRemove, Action doAfterUnlock );
    void AddBuilding( BuildingType buildingType, Point position );

    ReadOnlyArray<BuildingController> Buildings { get; }
	}
}
