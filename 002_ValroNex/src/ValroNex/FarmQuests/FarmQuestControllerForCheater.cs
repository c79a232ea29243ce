/*
 * Exposes just two calls, one resetting animal quests and one resetting building quests.
 */
using UnityEngine;
using ValroNex.Farm.MapObjects;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.Barn;
using ValroNex.Farm.Shop;

namespace ValroNex.FarmQuests
{
	public interface FarmQuestControllerForCheater
	{
		void ResetAnimalQuests_Cheater();
		void ResetBuildingQuests_Cheater();
	}
}
