/*
 * Handles many independent farm triggers by having the dog house or an on-screen animal speak;
 * CheckTriggersImpl polls them each time it runs. Every ready trigger is either disposed or reset,
 * and moves the block to IN_PROGRESS. Nothing in this class marks the block finished. The speaker
 * is picked by camera visibility: a selected or visible animal comes first, and the dog house is
 * the fallback. Text comes either from Strings keys or from random AnimalPhrases entries chosen by
 * phrase type and animal type.
 */
using Discord;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Settings;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class AnimalInteractions : TutorialBlock
    {
        public const string Trigger_BuyAnimal = "trigger_buy_friend";
        public const string Trigger_ClearBlocker = "trigger_clear_blocker";
        public const string Trigger_NoLives = "trigger_no_lives";
        public const string Trigger_ClickOutTerrain = "trigger_click_out_terrain";
        public const string Trigger_ClickOnTerrain = "trigger_click_on_terrain";
        public const string Trigger_ZoomOutAfterUpgrade = "trigger_zoom_out_after_upgrade";
        public const string Trigger_ZoomOutAfterFullUpgrade = "trigger_zoom_out_after_full_upgrade";
        public const string Trigger_Player_Return_Same_Day = "trigger_player_returned_same_day";
        public const string Trigger_Player_Return_Next_Day = "trigger_player_returned_next_day";
        public const string Trigger_Player_Return_After_Three_Days = "trigger_player_returned_three_days";

        /// <summary>
        /// Resolved under the name "MyFarm" and held directly, unlike the Reference-wrapped
        /// dependencies that are read through .Value.
        /// </summary>
        [Dependency("MyFarm")]
        protected Farm.FarmControllerAnimalHandler animalHandler;
        [Dependency]
        protected Reference<Farm.FarmViewBuildingsHandler> farmViewBuildings;
        [Dependency]
        protected Reference<Farm.FarmViewAnimalsInfo> farmViewAnimals;
        [Dependency]
        protected Reference<CameraController> cameraController;
        [Dependency]
        protected Reference<Farm.UI.FarmPanel> farmPanel;
        [Dependency]
        protected Saga.SagaInfo saga;
        [Dependency]
        protected AnimalPhrases phrases;

        protected override void CheckTriggersImpl()
        {
            var tutButton = this.triggerSystem.IsTriggerReady(Trigger_BuyAnimal);
            // Buying an animal only moves the block to IN_PROGRESS; nothing is said.
            if (tutButton)
            {
                triggerSystem.DisposeTrigger(Trigger_BuyAnimal, false);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
            }

            if (triggerSystem.IsTriggerReady(Trigger_ClearBlocker))
            {
                // The trigger is disposed now and reset 2 s later, together with hiding the dog's
                // popup, so it can fire again.
                this.triggerSystem.DisposeTrigger(Trigger_ClearBlocker, false);
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
                dogHouse.Say(Strings.Get("dog_reminds_block_clearing"), 1.0f);
                // Stores the saga's current proceed level plus three; for example, level 12 stores
                // 15.
                triggerSystem.SetIntParameter(TriggerIntParameters.clear_blocker_reminder_level, saga.ProceedLevel + 3);
                this.DoAfterDelay(2, () =>
                {
                    triggerSystem.ResetTrigger(Trigger_ClearBlocker);
                    dogHouse.HidePopup();
                });
            }
            if (triggerSystem.IsTriggerReady(Trigger_NoLives))
            {
                this.triggerSystem.DisposeTrigger(Trigger_NoLives, false);
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
                var lastTouchedAnimal = farmViewAnimals.Value.SelectedAnimal;
                // The selected animal speaks if it is on screen, and the trigger resets at once.
                // Otherwise the dog speaks if the dog house is visible, and the trigger resets
                // after 2 s. If neither is visible, the trigger stays disposed.
                if (lastTouchedAnimal && cameraController.Value.IsInCamera(lastTouchedAnimal.transform.position))
                {
                    lastTouchedAnimal.Say("animal_no_lives", 3.5f, false);
                    triggerSystem.ResetTrigger(Trigger_NoLives);
                }
                else if (cameraController.Value.IsInCamera(dogHouse.transform.position))
                {
                    dogHouse.Say(Strings.Get("animal_no_lives"), 1.0f);
                    this.DoAfterDelay(2, () => 
                    {
                        triggerSystem.ResetTrigger(Trigger_NoLives);
                        dogHouse.HidePopup();
                    });
                }
            }
            if (triggerSystem.IsTriggerReady(Trigger_ClickOutTerrain))
            {
                // Reset instead of disposed, so it can fire again on a later click outside the
                // terrain.
                triggerSystem.ResetTrigger(Trigger_ClickOutTerrain);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var animalView = farmViewAnimals.Value.SelectedAnimal;
                // The animal speaks only if one is selected; the phrase is chosen by that animal's
                // own type.
                if (animalView)
                {
                    animalView.TryToSayPhraseAfterDelay(animalView.Info.Type, AnimalPhrases.PhraseType.Click_Out_Terrain);
                }
            }

            if (triggerSystem.IsTriggerReady(Trigger_ClickOnTerrain))
            {
                // A click on the terrain only resets the trigger and updates the block status.
                triggerSystem.ResetTrigger(Trigger_ClickOnTerrain);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
            }

            // The full-upgrade check comes first, and the else means it wins over the plain
            // upgrade trigger in the same pass. The plain trigger is not reset here, so it stays
            // ready for a later pass.
            if (triggerSystem.IsTriggerReady(Trigger_ZoomOutAfterFullUpgrade))
            {
                triggerSystem.ResetTrigger(Trigger_ZoomOutAfterFullUpgrade);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var animalController = animalHandler.LastUpgradedAnimal;
                // This return leaves the whole method, so the return-visit triggers below are not
                // checked until the next pass.
                if (animalController == null)
                    return;
                // Finds a visible animal other than the one just upgraded; it comments on the
                // upgraded animal's type, not its own.
                var otherAnimal = farmViewAnimals.Value.FindAnimal(x => cameraController.Value.IsInCamera(x.transform.position) && !animalController.Equals(x.Controller));
                if (otherAnimal)
                {
                    otherAnimal.TryToSayPhraseAfterDelay(animalController.Info.Type, AnimalPhrases.PhraseType.SecondLevelUpgrade);
                }
            }
            else if (triggerSystem.IsTriggerReady(Trigger_ZoomOutAfterUpgrade))
            {
                triggerSystem.ResetTrigger(Trigger_ZoomOutAfterUpgrade);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var animalController = animalHandler.LastUpgradedAnimal;
                // Same early return as in the full-upgrade branch: with no upgraded animal, the
                // checks below wait for the next pass.
                if (animalController == null)
                    return;
                var otherAnimal = farmViewAnimals.Value.FindAnimal(x => cameraController.Value.IsInCamera(x.transform.position) && !animalController.Equals(x.Controller));
                if (otherAnimal)
                {
                    otherAnimal.TryToSayPhraseAfterDelay(animalController.Info.Type, AnimalPhrases.PhraseType.FirstLevelUpgrade);
                }
            }

            // The three return-visit triggers follow one pattern. The first visible animal says a
            // random phrase for its own type with 3.5 passed to Say. If no animal is visible, the
            // dog house says a Dog-type phrase with 1.0 instead.
            if (triggerSystem.IsTriggerReady(Trigger_Player_Return_Same_Day))
            {
                triggerSystem.ResetTrigger(Trigger_Player_Return_Same_Day);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
                var lastFriendOnScreenView = farmViewAnimals.Value.FindAnimal(x => cameraController.Value.IsInCamera(x.transform.position));
                if (lastFriendOnScreenView)
                {
                    var phrase = phrases.GetRandomPhrase(AnimalPhrases.PhraseType.PlayerReturnedSameDay, lastFriendOnScreenView.Info.Type);
                    lastFriendOnScreenView.Say(phrase, 3.5f, false);
                }
                else if (dogHouse)
                {
                    var phrase = phrases.GetRandomPhrase(AnimalPhrases.PhraseType.PlayerReturnedSameDay, AnimalType.Dog);
                    dogHouse.Say(phrase, 1.0f);
                }
            }

            // Same-day logic, but with the PlayerReturnedNextDay phrase type.
            if (triggerSystem.IsTriggerReady(Trigger_Player_Return_Next_Day))
            {
                triggerSystem.ResetTrigger(Trigger_Player_Return_Next_Day);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
                var dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
                var lastFriendOnScreenView = farmViewAnimals.Value.FindAnimal(x => cameraController.Value.IsInCamera(x.transform.position));
                if (lastFriendOnScreenView)
                {
                    var phrase = phrases.GetRandomPhrase(AnimalPhrases.PhraseType.PlayerReturnedNextDay, lastFriendOnScreenView.Info.Type);
                    lastFriendOnScreenView.Say(phrase, 3.5f, false);
                }
                else if (dogHouse)
                {
                    var phrase = phrases.GetRandomPhrase(AnimalPhrases.PhraseType.PlayerReturnedNextDay, AnimalType.Dog);
                    dogHouse.Say(phrase, 1.0f);
                }
            }

            // Same pattern again with PlayerReturnedThreeDays; here the dog house lookup comes
            // after the animal search, with no change in outcome.
            if (triggerSystem.IsTriggerReady(Trigger_Player_Return_After_Three_Days))
            {
                triggerSystem.ResetTrigger(Trigger_Player_Return_After_Three_Days);
                triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                var lastFriendOnScreenView = farmViewAnimals.Value.FindAnimal(x => cameraController.Value.IsInCamera(x.transform.position));
                var dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
                if (lastFriendOnScreenView)
                {
                    var phrase = phrases.GetRandomPhrase(AnimalPhrases.PhraseType.PlayerReturnedThreeDays, lastFriendOnScreenView.Info.Type);
                    lastFriendOnScreenView.Say(phrase, 3.5f, false);
                }
                else if (dogHouse)
                {
                    var phrase = phrases.GetRandomPhrase(AnimalPhrases.PhraseType.PlayerReturnedThreeDays, AnimalType.Dog);
                    dogHouse.Say(phrase, 1.0f);
                }
            }
        }

        /// <summary>
        /// Sets the BlockId that every ChangeBlockStatus call above uses.
        /// </summary>
        protected override void InitImpl()
        {
            BlockId = "animal_interactions";
            CheckIfActive(BlockId);
        }
    }
}
