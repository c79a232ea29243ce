/*
 * Gives the farm view access to its BuildingView objects: the list, a settable selection, lookups
 * by type or current area, and moving a building to a Point.
 */
using System.Collections.Generic;

using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Info;
using Point = ValroNex.Match3.Point;

namespace ValroNex.Farm
{
	public interface FarmViewBuildingsHandler
	{
		List<BuildingView> Buildings { get; }

		BuildingView SelectedBuilding { get; set; }

		void MoveAnimalsUnderBuilding( BuildingView bv );

		/// <summary>
		/// rescanGrid defaults to false, so a caller must pass true to request a rescan.
		/// </summary>
		void MoveBuilding( BuildingView building, Point point, bool rescanGrid = false );

		BuildingView GetBuildingByType( BuildingType type );

		void CheckUpgradeBuildings();
		
		List<BuildingView> GetBuildingsInCurrentArea();
	}
}
