using System;

using ValroNex.Farm.Info;
using ValroNex.Utils;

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
