/*
 * Read view of quest state for the UI: the current animal and building quests, three notification
 * flags, and one tasks-button action.
 */
using UnityEngine;
using ValroNex.Farm.MapObjects;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.Barn;

namespace ValroNex.FarmQuests
{
	public interface FarmQuestControllerForUi
	{
		AnimalQuest AnimalQuest { get; }
		BuildingQuest BuildingQuest { get; }
		
		bool HasReadyNotifications { get; }
		bool HasEnoughResourcesNotifications { get; }
		bool HasNewTasks { get; }
		
		void ClickTasksButton();
	}
}
