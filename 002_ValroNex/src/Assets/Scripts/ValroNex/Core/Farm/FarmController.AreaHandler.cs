/*
 * Tracks farm areas by their string names through unlock queries, the last unlocked area and a
 * settable visible area. Two events are declared for an unlock, and the second of them also
 * carries a BuildingType.
 */
using System;

using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;
using ValroNex.Utils;

namespace ValroNex.Farm
{
	public interface FarmControllerAreaHandler
	{
		string LastUnlockedFarmArea { get; }

		string CurrentVisibleFarmArea { get; set; }

		bool IsAreaUnlocked( string areaName );

		ReadOnlyArray<string> UnlockedAreas { get; }

		event Action<string> OnAreaUnlocked;
		event Action<string, BuildingType> OnAreaUnlockedReward;
		
		FarmArea GetLessAnimalsToUpgradeArea();
	}
}
