using System;
using ValroNex.Farm.Info;

namespace ValroNex
{
    /// <summary>A farm task: an animal asks the player to buy another animal.</summary>
    [Serializable]
    public class AnimalQuestData : FarmQuestData
    {
        public AnimalQuestType type;
        public AnimalType animal;

        public AnimalQuestData()
        {
            headerKey = "farm_quest_animal_header";
            descriptionKey = "farm_quest_animal_description";
            objectiveKey = "farm_quest_animal_objective";
            objectiveEnoughResourcesKey = "farm_quest_animal_enough";
        }
    }

    /// <summary>A farm task: clear a blocker or upgrade a building.</summary>
    [Serializable]
    public class BuildingQuestData : FarmQuestData
    {
        public BuildingQuestType type;
        public BuildingType building;

        public BuildingQuestData()
        {
            questGiver = AnimalType.Dog;
            headerKey = "farm_quest_building_header";
            descriptionKey = "farm_quest_building_description";
            objectiveKey = "farm_quest_building_objective";
            objectiveEnoughResourcesKey = "farm_quest_building_enough";
        }
    }

    /// <summary>What every farm task has: who gives it, its reward and its strings.</summary>
    [Serializable]
    public class FarmQuestData
    {
        public AnimalType questGiver;
        public QuestRewardType rewardType;
        public int reward;
        public string headerKey;
        public string descriptionKey;
        public string objectiveKey;
        public string objectiveEnoughResourcesKey;
    }
}
