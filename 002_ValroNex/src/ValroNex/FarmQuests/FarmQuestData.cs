using System;
using ValroNex.Farm.Info;

namespace ValroNex
{
    /// <summary>A farm task: an animal asks the player to buy another animal.</summary>
    [Serializable]
    public class AnimalQuestData
    {
        public AnimalType questGiver;
        public AnimalQuestType type;
        public AnimalType animal;
        public QuestRewardType rewardType;
        public int reward;
        public string headerKey = "farm_quest_animal_header";
        public string descriptionKey = "farm_quest_animal_description";
        public string objectiveKey = "farm_quest_animal_objective";
        public string objectiveEnoughResourcesKey = "farm_quest_animal_enough";
    }

    /// <summary>A farm task: clear a blocker or upgrade a building.</summary>
    [Serializable]
    public class BuildingQuestData
    {
        public AnimalType questGiver = AnimalType.Dog;
        public BuildingQuestType type;
        public BuildingType building;
        public QuestRewardType rewardType;
        public int reward;
        public string headerKey = "farm_quest_building_header";
        public string descriptionKey = "farm_quest_building_description";
        public string objectiveKey = "farm_quest_building_objective";
        public string objectiveEnoughResourcesKey = "farm_quest_building_enough";
    }
}
