/*
 * Keeps the animal and building quest buttons in step with quest availability by polling: a
 * coroutine started in Awake refreshes both every half second while the object stays active.
 */
namespace ValroNex.FarmQuests
{
    using Discord;
    using ValroNex.Farm.Settings;
    using ValroNex.Saga;
    using System.Collections;
    using System.Collections.Generic;
    using UnityDI;
    using UnityEngine;

    [InjectableSceneObject]
    public class FarmQuestsPanel : BaseMonoBehaviour
    {
        [Dependency]
        private FarmQuestControllerForUi quests;

        [Dependency]
        private SagaInfo sagaInfo;

        [Dependency]
        private FarmSettings settings;

        [SerializeField]
        public FarmQuestsBtn AnimalsButton;

        [SerializeField]
        public FarmQuestsBtn BuildingsButton;

        public void Awake() {
            BuildUp();

            StartCoroutine(UpdateButtons());
        }

        private IEnumerator UpdateButtons() {
            while (true) {
                UpdateButton(AnimalsButton, quests.AnimalQuest, settings.AnimalQuestsUnlockLevel);
                UpdateButton(BuildingsButton, quests.BuildingQuest, settings.BuildingQuestsUnlockLevel);
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void UpdateButton(FarmQuestsBtn button, FarmQuest quest, int unlockLevel) {
            if (button == null) {
                return;
            }

            // A button is shown only when its quest exists and ProceedLevel reaches the unlock
            // level, e.g. an unlock level of 10 at level 9 keeps it hidden.
            bool newActive = quest != null && sagaInfo.ProceedLevel >= unlockLevel;

            // Calls SetActive only when the state actually differs, which avoids redundant
            // activation every half second.
            if (button.isActiveAndEnabled != newActive) {
                button.gameObject.SetActive(newActive);
            }

            if (newActive) {
                button.UpdateQuest(quest);
            }
        }
    }
}
