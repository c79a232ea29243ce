/*
 * Looks up upgrade targets by building type and level, checks whether a level is already upgraded,
 * and tries an upgrade. It also computes a ShopLockStatus from the type, the level and a resource
 * count.
 */
using ValroNex.Farm.Aggregator;
using ValroNex.Farm.Info;
using ValroNex.Farm.Shop;
using ValroNex.Utils;
using ValroNex.Wishes.Rewards;
using UnityEngine;

namespace ValroNex.Farm
{
	public interface UpgradeBuildingHandler
	{
		FarmController.BuildingForUpgrade GetBuilding( BuildingType type, int level );

		bool IsAllreadyUpgrade( BuildingType type, int level );

		bool TryUpgrade( FarmController.BuildingForUpgrade buildingForUpgrade );

		ReadOnlyArray<FarmController.BuildingForUpgrade> BuildingsForUpgrade { get; }

		ShopLockStatus GetUpgradeStatus( BuildingType Type, int Level, int ResourceCount );
	}
}
