/*
 * Shows one farm quest in a window and routes the player's confirm click back to that quest.
 * Initialize takes the quest from its data argument, builds a placeholder list from every
 * AnimalType value, then calls SetQuest, which fills the texts and icons and picks the confirm
 * button's content. Localized strings pass through GetString, which puts farm animal names and the
 * quest's remaining level count into the text. Opening, hiding and closing are each reported to
 * the trigger system, and a confirm click only forwards to the quest's TakeAction.
 */
using DG.Tweening;
using Discord;
using ValroNex.Audio;
using ValroNex.Farm;
using ValroNex.Farm.Info;
using ValroNex.Triggers;
using ValroNex.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.FarmQuests
{
    public class FarmQuestsWindow : WindowBehaviour
    {
        [Serializable]
        private class QuestGiverSprite
        {
            public AnimalType type;
            public Sprite sprite;
        }

        /// <summary>
        /// Pairs a placeholder such as "dog_name" with the animal type whose name replaces it in
        /// localized text.
        /// </summary>
        [Serializable]
        private class AnimalNameLabel
        {
            public string label;
            public AnimalType type;
        }

        [SerializeField]
        private Button confirmButton;

        [SerializeField]
        private GameObject playBtnContent;
        [SerializeField]
        private GameObject actionBtnAnimalContent;
        [SerializeField]
        private GameObject actionBtnBuildingContent;        
        [SerializeField]
        private GameObject collectRewardsBtnContent;

        [SerializeField]
        private Text headerText;

        [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private Image questGiverImage;

        [SerializeField]
        private Text questGiverNameText;

        [SerializeField]
        private Text objectiveText;

        [SerializeField]
        private Image objectiveImage;

        [SerializeField]
        private Button closeButton;

        [SerializeField]
        private Text rewardText;

        [SerializeField]
        private Image rewardIcon;

        [SerializeField]
        private GameObject winFxRoot;

        [Dependency]
        private TriggerSystem triggerSystem;

        /// <summary>
        /// The named "MyFarm" binding supplies the animals used for names and the free-space check
        /// for animal quests.
        /// </summary>
        [Dependency("MyFarm")]
        private FarmControllerAnimalHandler farmController;

        [Dependency]
        private Reference<FarmQuestIcons> questIcons;

        /// <summary>
        /// Replaced in every string from GetString by the current quest's LevelsToFinish() value.
        /// </summary>
        private const string LEVELS_TO_FINISH_LABEL = "{levels_to_finish}";
        /// <summary>
        /// With a RewardCount of 50 the reward label reads "+50".
        /// </summary>
        private const string REWARD_FORMAT = "+{0}";

        private FarmQuest quest;
        private List<AnimalNameLabel> nameLabels = new List<AnimalNameLabel>();

        public Button ConfirmButton
        {
            get { return confirmButton; }
        }

        public Vector3 RewardIconPosition
        {
            get { return rewardIcon.transform.position; }
        }

        /// <summary>
        /// BuildUp runs before anything else so the injected farm controller, trigger system and
        /// icons exist when SetQuest reads them.
        /// </summary>
        public override void Initialize(object data)
        {
            base.Initialize(data);
            BuildUp();
            quest = data as FarmQuest;

            var values = Enum.GetValues(typeof(AnimalType)).Cast<AnimalType>();

            // The list is cleared first, so calling Initialize again does not add each placeholder
            // twice.
            nameLabels.Clear();
            foreach (var value in values)
            {
                // Every enum value gets a label from its lowercased name, so Dog gives "dog_name".
                nameLabels.Add(new AnimalNameLabel
                {
                    label = string.Format("{0}_name", value.ToString().ToLower()),
                    type = value
                });
            }

            // This must come after the placeholder list is built, because the texts filled here go
            // through GetString.
            SetQuest(quest);

            // Removing every listener first means a reopened window closes with one handler, not
            // one per opening.
            closeButton.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(() => { Close(null); });

            triggerSystem.NotifyEventHappened(TriggerEvents.quest_window_opened, 1);
        }

        public override void Hide(Action onHide = null)
        {
            base.Hide(onHide);
            triggerSystem.NotifyEventHappened(TriggerEvents.quest_window_closed, 1);
        }

        public override void Close(Action onClose = null)
        {
            base.Close(onClose);
            triggerSystem.NotifyEventHappened(TriggerEvents.quest_window_closed, 1);
        }

        /// <summary>
        /// The confirm listener is removed before it is added, so calling this again to swap quests
        /// still leaves only one OnConfirmClick handler.
        /// </summary>
        public void SetQuest(FarmQuest newQuest)
        {
            quest = newQuest;

            confirmButton.onClick.RemoveListener(OnConfirmClick);
            confirmButton.onClick.AddListener(OnConfirmClick);

            InitQuest(newQuest);

            if (newQuest is AnimalQuest)
            {
                objectiveImage.sprite = GetAnimalQuestIcon((quest as AnimalQuest).ObjectiveType);
                SetupConfirmButton(true);
            }
            else
            {
                objectiveImage.sprite = GetBuildingQuestIcon(((BuildingQuest)quest).BuildingType);
                SetupConfirmButton(false);
            }
        }

        private void InitQuest(FarmQuest quest)
        {
            descriptionText.text = GetDescriptionText(quest);
            objectiveText.text = GetObjectiveText(quest);
            headerText.text = GetHeaderText(quest);

            rewardText.text = GetReward(quest);

            questGiverNameText.text = GetQuestGiverName(quest.QuestGiver);
            questGiverImage.sprite = GetAnimalQuestIcon(quest.QuestGiver);

            // The win effects are shown only while the quest is Ready to hand out its reward.
            winFxRoot.SetActive(quest.State == FarmQuestState.Ready);
        }

        /// <summary>
        /// All four button contents are hidden and exactly one is shown again; a state not listed
        /// in the switch keeps the collect-rewards content.
        /// </summary>
        private void SetupConfirmButton(bool isAnimalQuest)
        {
            if (quest == null)
            {
                return;
            }

            actionBtnAnimalContent.SetActive(false);
            actionBtnBuildingContent.SetActive(false);
            playBtnContent.SetActive(false);
            collectRewardsBtnContent.SetActive(false);

            var input = collectRewardsBtnContent;

            switch (quest.State)
            {
                case FarmQuestState.EnoughResources:
                    input = isAnimalQuest ? actionBtnAnimalContent : actionBtnBuildingContent;
                    break;
                case FarmQuestState.NotEnoughResources:
                    input = playBtnContent;
                    // An animal quest without enough resources shows the building content instead
                    // of the play content when the farm has no free space for a new animal.
                    if(isAnimalQuest && !farmController.HasFreeSpaceForNewAnimal)
                    {
                        input = actionBtnBuildingContent;
                    }
                    break;
                case FarmQuestState.Ready:
                    input = collectRewardsBtnContent;
                    break;
            }

            input.SetActive(true);

            // The visible content's Image becomes the button's target graphic, so the button's
            // visual transitions act on what is shown.
            confirmButton.targetGraphic = input.GetComponent<Image>();
        }

        /// <summary>
        /// Dog and Puppies always use fixed localized names; other types take the name of the first
        /// farm animal of that type, or the shop name if the farm has none.
        /// </summary>
        private string GetQuestGiverName(AnimalType questGiver)
        {
            switch (questGiver)
            {
                case AnimalType.Dog:
                    return Strings.Get("farm_quest_default_dog_name");
                case AnimalType.Puppies:
                    return Strings.Get("farm_quest_default_puppies_name");
            }

            var nameController = farmController.AllAnimals.FirstOrDefault(x => x.Info.Type == questGiver);
            return nameController == null ? farmController.GetAnimalShopName(questGiver) : nameController.Info.Name;
        }

        private Sprite GetAnimalQuestIcon(AnimalType questGiver)
        {
            return questIcons.Value.GetWindowIcon(questGiver);
        }

        private Sprite GetBuildingQuestIcon(BuildingType type)
        {
            return questIcons.Value.GetBuildingIcon(type);
        }

        /// <summary>
        /// If the text contains "dog_name" and the farm has a Dog named Rex, every "dog_name"
        /// becomes "Rex"; with no Dog it becomes "Dog". The level token is filled from the current
        /// quest field, so a quest must be set before this runs.
        /// </summary>
        private string GetString(string key)
        {
            var value = Strings.Get(key);
            foreach (var nameLabel in nameLabels)
            {
                if (value.Contains(nameLabel.label))
                {
                    var animalController = farmController.AllAnimals.FirstOrDefault(x => x.Info.Type == nameLabel.type);
                    var animalName = animalController == null ? nameLabel.type.ToString() : animalController.Info.Name;
                    value = value.Replace(nameLabel.label, animalName);
                }
            }

            value = value.Replace(LEVELS_TO_FINISH_LABEL, quest.LevelsToFinish().ToString());

            return value;
        }

        /// <summary>
        /// The window changes no state itself; what the click does is decided by the quest's
        /// TakeAction.
        /// </summary>
        private void OnConfirmClick()
        {
            quest.TakeAction();
        }

        private string GetDescriptionText(FarmQuest quest)
        {
            return GetString(quest.GetDescriptionKey());
        }

        private string GetObjectiveText(FarmQuest quest)
        {
            return GetString(quest.GetObjectiveKey());
        }

        private string GetHeaderText(FarmQuest quest)
        {
            return GetString(quest.HeaderKey);
        }

        private string GetReward(FarmQuest quest)
        {
            return string.Format(REWARD_FORMAT, quest.RewardCount);
        }
    }
}
