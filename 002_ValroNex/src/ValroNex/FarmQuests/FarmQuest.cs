/*
 * Models farm quests whose state is worked out fresh from the barn and the controller each time it
 * is read. The abstract base holds the shared logic. State checks the controller's done flag
 * first, then compares the barn's amount of PriceResource with Price and with CanDo. TakeAction
 * acts on that state: it pays diamonds and completes the quest, or performs Do and marks it done,
 * or starts the next saga level. AnimalQuest spends horseshoes to add an animal, and BuildingQuest
 * spends toolboxes to clear a blocker or upgrade a building.
 */
using System;
using ValroNex.Farm;
using ValroNex.Farm.Info;
using ValroNex.Farm.Settings;
using ValroNex.Inventories;
using ValroNex.Saga;
using ValroNex.UI;
using ValroNex.User;
using ValroNex.Wishes;
using UnityDI;
using UnityEngine;

namespace ValroNex.FarmQuests
{
    /// <summary>
    /// A farm task given by an animal: pay for its objective (EnoughResources), do it (Ready), then collect
    /// the diamonds. Without the resources, its action starts the next match-3 level.
    /// </summary>
    public abstract class FarmQuest
    {
        [Dependency] protected ResourceInventoryController barn;
        [Dependency] protected UserController userController;
        [Dependency] protected SagaModificator saga;
        [Dependency] protected UiManager uiManager;
        [Dependency] protected RewardSequence rewardSequence;

        private readonly FarmQuestController controller;
        private readonly FarmQuestData questData;

        protected FarmQuest(FarmQuestData questData, FarmQuestController controller)
        {
            this.questData = questData;
            this.controller = controller;
            // Injection runs inside the base constructor, so it happens before a subclass
            // constructor body assigns its own data field.
            Discord.Core.BuildUp(this);
        }

        public AnimalType QuestGiver { get { return questData.questGiver; } }
        public string HeaderKey { get { return questData.headerKey; } }
        public string ObjectiveKeyEnoughResources { get { return questData.objectiveEnoughResourcesKey; } }
        public int RewardCount { get { return questData.reward; } }
        public string GetDescriptionKey() { return questData.descriptionKey; }
        public string GetObjectiveKey() { return questData.objectiveKey; }

        /// <summary>The resource the objective is paid with, and how much.</summary>
        protected abstract Resource PriceResource { get; }
        protected abstract int Price { get; }
        protected abstract bool CanDo { get; }
        protected abstract bool Do();

        public bool IsViewed { get { return controller.IsViewed(this); } }
        protected bool IsDone { get { return controller.IsDone(this); } }

        public FarmQuestState State
        {
            get
            {
                if (IsDone)
                {
                    return FarmQuestState.Ready;
                }
                // A done quest is always Ready, whatever is in the barn. EnoughResources needs
                // both the amount and CanDo; otherwise the state is NotEnoughResources.
                return barn[PriceResource] >= Price && CanDo ? FarmQuestState.EnoughResources : FarmQuestState.NotEnoughResources;
            }
        }

        /// <summary>About how many match-3 levels it takes to earn the missing resources.</summary>
        public int LevelsToFinish()
        {
            // For example, Price 30 with 12 in the barn leaves 18 missing. If the current level's
            // reward gives 5 or 8, perLevel is 8, and (18 + 7) / 8 = 3 levels. Max(1, …) prevents
            // division by zero when the reward gives nothing.
            int missing = Price - barn[PriceResource];
            if (missing <= 0 || IsDone)
            {
                return 0;
            }
            var reward = rewardSequence.GetRewardForOrder(saga.ProceedLevel);
            int perLevel = Math.Max(1, Math.Max(reward.simpleRewardNumber, reward.extraRewardNumber));
            return (missing + perLevel - 1) / perLevel;
        }

        public void ShowQuestWindow(Action onComplete = null)
        {
            // The quest counts as viewed even if the window fails to open. onComplete is attached
            // only when a window is actually returned.
            controller.SetViewed(this);
            var window = uiManager.ShowDialogWindow("FarmQuestsWindow", new WindowOptions { Data = this });
            if (window != null && onComplete != null)
            {
                window.SetOnCloseCallback(onComplete);
            }
        }

        public void TakeAction()
        {
            switch (State)
            {
                case FarmQuestState.Ready:
                    // The diamonds are added before the controller completes the quest.
                    userController.AddDiamonds(RewardCount, "farm_quest");
                    controller.Complete(this);
                    break;
                case FarmQuestState.EnoughResources:
                    // The quest is marked done only when Do succeeds. A failed Do leaves it in
                    // EnoughResources, so the action can be tried again.
                    if (Do())
                    {
                        controller.SetDone(this);
                    }
                    break;
                default:
                    // This is the NotEnoughResources case, which sends the player to the next saga
                    // level to earn the resources.
                    saga.StartProceedLevel();
                    break;
            }
        }
    }

    /// <summary>Buy the animal the quest giver asks for, with horseshoes.</summary>
    public class AnimalQuest : FarmQuest
    {
        [Dependency("MyFarm")] protected FarmControllerAnimalHandler animals;
        [Dependency("FarmShop")] protected FarmShopSettings shop;

        private readonly AnimalQuestData data;

        public AnimalQuest(AnimalQuestData data, FarmQuestController controller) : base(data, controller)
        {
            this.data = data;
        }

        public AnimalType ObjectiveType { get { return data.animal; } }
        protected override Resource PriceResource { get { return Resource.Horseshoe; } }

        protected override int Price
        {
            get
            {
                var item = shop.GetAnimalShopData(data.animal);
                // An animal missing from the shop gets price 0, so any barn can afford it.
                return item != null ? item.Price : 0;
            }
        }

        protected override bool CanDo { get { return animals.HasFreeSpaceForNewAnimal; } }

        protected override bool Do()
        {
            // Spending is checked here on its own. If the horseshoes cannot be spent, no animal is
            // added and the quest is not marked done.
            if (!barn.SpendHorseShoes(Price))
            {
                return false;
            }
            animals.AddAnimal(new AnimalState { Id = AnimalState.GetNextAnimalId(), Type = data.animal, Name = animals.GetAnimalShopName(data.animal) });
            return true;
        }
    }

    /// <summary>Clear a blocker or upgrade a building, with toolboxes.</summary>
    public class BuildingQuest : FarmQuest
    {
        [Dependency("MyFarm")] protected FarmControllerBlockerHandler blockers;
        [Dependency("MyFarm")] protected UpgradeBuildingHandler upgrades;
        [Dependency] protected FarmSettings farmSettings;

        private readonly BuildingQuestData data;

        public BuildingQuest(BuildingQuestData data, FarmQuestController controller) : base(data, controller)
        {
            this.data = data;
        }

        public BuildingType BuildingType { get { return data.building; } }
        protected override Resource PriceResource { get { return Resource.Toolbox; } }

        private int Level
        {
            // This level number is passed to both GetBuilding and IsAllreadyUpgrade. Only
            // UpgradeToLevel2 gives 1, and every other type gives 2.
            get { return data.type == BuildingQuestType.UpgradeToLevel2 ? 1 : 2; }
        }

        protected override int Price
        {
            get
            {
                if (data.type == BuildingQuestType.ClearBlocker)
                {
                    // The farm area is found by its blocker's building id. If no area matches, the
                    // price is 0.
                    var area = farmSettings.farmAreas.Find(a => a.BlockerBuildingID == data.building);
                    return area != null ? area.UnlockPrice : 0;
                }
                var upgrade = upgrades.GetBuilding(data.building, Level);
                return upgrade != null ? upgrade.Price : 0;
            }
        }

        protected override bool CanDo
        {
            get
            {
                if (data.type == BuildingQuestType.ClearBlocker)
                {
                    // Clearing needs all three conditions: the building is still a blocker, the
                    // farm has enough animals, and the neighbouring blockers are gone.
                    return blockers.IsBlocker(data.building) && blockers.IsEnoughAnimalsCountToRemoveBlocker(data.building)
                        && blockers.IsAdjacentBlockersRemoved(data.building);
                }
                // An upgrade can be done only when the upgrade entry exists and the building does
                // not already have it.
                return upgrades.GetBuilding(data.building, Level) != null && !upgrades.IsAllreadyUpgrade(data.building, Level);
            }
        }

        protected override bool Do()
        {
            if (data.type == BuildingQuestType.ClearBlocker)
            {
                return blockers.TryToRemoveBlocker(data.building);
            }
            // The upgrade is looked up again, and TryUpgrade's result decides whether TakeAction
            // marks the quest done.
            return upgrades.TryUpgrade(upgrades.GetBuilding(data.building, Level));
        }
    }
}
