/*
 * Drives the daily-quest tutorial as three trigger-gated steps that CheckTriggersImpl polls. The
 * start trigger clears IsBlockFinished and queues a TutorialBlockEvent whose predicate reads that
 * flag, so the farm event queue waits until the block sets it true. The first step blocks
 * new-animal actions on the dog house and centers the camera on it. It then shows an arrowed popup
 * whose click re-enables the dog house and hands off to the daily quest controller. The second
 * step marks the block finished, shows a submit-button hint after one second, and sets
 * IsBlockFinished one second after that click.
 */
using System;
using UnityEngine;

using ValroNex.Farm;
using ValroNex.Farm.UI;
using ValroNex.Farm.Info;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Camera;
using UnityEngine.UI;
using UnityDI;
using ValroNex.Triggers;
using ValroNex.Common;
using Discord;
using ValroNex.UI;
using Pathfinding;
using ValroNex.Farm.MapObjects;
using DG.Tweening;
using ValroNex.DailyQuests;


namespace ValroNex.Tutorial
{
   public class DailyQuestTutorialBlock : TutorialBlock
   {
      /// <summary>
      /// Trigger ids checked in CheckTriggersImpl; each branch disposes its own trigger when it
      /// handles it.
      /// </summary>
      private const string Tutorial_DailyQuest_Start = "tutorial_daily_quest_start";
      private const string Tutorial_DailyQuest_0 = "tutorial_daily_quest_0";
      private const string Tutorial_DailyQuest_1 = "tutorial_daily_quest_1";

      [Dependency]
      protected Reference<FarmViewBuildingsHandler> farmViewBuildings = null;

      [Dependency]
      protected Reference<CameraController> cameraController = null;

      [Dependency]
      protected DailyQuestController dailyQuestController = null;

      [Dependency]
      protected Reference<DailyQuestPanel> dailyQuestPanel = null;

      [Dependency]
      protected Reference<EventInterceptionOverlay> eventInterceptionOverlay = null;

      [Dependency]
      protected Reference<FarmViewEventQueue> eventQueue = null;

      protected override void InitImpl()
      {
         // Assigned before CheckIfActive so the base class checks this block's id.
         BlockId = "tutorial_daily_quest";

         CheckIfActive(BlockId);
      }

      protected override void CheckTriggersImpl()
      {
         if (triggerSystem.IsTriggerReady(Tutorial_DailyQuest_Start))
         {
            triggerSystem.DisposeTrigger(Tutorial_DailyQuest_Start);

            // Cleared here so the queued event's predicate returns false until the submit-button
            // click sets it true.
            IsBlockFinished = false;

            // The lambda reads the IsBlockFinished field each time it is evaluated, so the queue
            // sees later changes rather than the value at enqueue time.
            eventQueue.Value.AddEvent(new TutorialBlockEvent(10, () => IsBlockFinished));
         }

         if (triggerSystem.IsTriggerReady(Tutorial_DailyQuest_0))
         {
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

            DogBuildingView dogHouse = farmViewBuildings.Value.GetBuildingByType(BuildingType.DogHouse) as DogBuildingView;
            // New-animal actions on the dog house stay disabled until the popup is clicked, where
            // they are turned back on.
            dogHouse.ChangeAllowingState(Farm.UI.Dog.Type.NewAnimals, false);

            // The overlay captures input while the camera moves and is hidden in the centering
            // callback.
            eventInterceptionOverlay.Value.Show(dogHouse, null, null, EventInterceptionOverlay.CollectionType.One);

            cameraController.Value.CenterCamera(dogHouse.Graphics.CenteringPoint, () =>
            {
               eventInterceptionOverlay.Value.Hide();

               // The screen position is taken only after centering finishes, since it depends on
               // the final camera placement.
               Vector2 dogHousePosition = Camera.main.WorldToScreenPoint(dogHouse.Graphics.CenteringPoint);
               // The click point is shifted down 50 px, and the arrow sits 50 px right and 100 px
               // above it; a dog house at (400, 300) gives a click point of (400, 250) and an
               // arrow at (450, 350).
               dogHousePosition -= new Vector2(0f, 50f);

               Vector2 arrowPoint = dogHousePosition + new Vector2(50, 100);

               // The popup is centered horizontally at three quarters of the height, for example
               // (540, 1440) for a 1080x1920 gameSize.
               Vector2 farmDogText = new Vector2(gameSize.x / 2f, gameSize.y * 0.75f);

               FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();

               farmViewBuildings.Value.MoveAnimalsUnderBuilding(dogHouse.GetComponent<BuildingView>());

               builder.SetMode(FarmTutorialPanel.Mode.Arrowed)
                   .SetupInteractionZone(TutorialInteractionZone.Mode.Click, dogHousePosition, null)
                   .SetCloseOnClick(false)
                   .SetText(Strings.Get("farm_tutorial_daily_quest_0"))
                   .SetPopupPosition(farmDogText)
                   .SetupArrow(arrowPoint, -135f + 0f, FarmTutorialPanel.ArrowType.Simple)
                   .SetCloseOnInteraction(true)
                   .SetOnClick(() =>
                   {
                      // The click disposes the step trigger and restores the new-animal state
                      // blocked above before handing off.
                      tutorialPanel.Hide();

                     triggerSystem.DisposeTrigger(Tutorial_DailyQuest_0);
                     dogHouse.ChangeAllowingState(Farm.UI.Dog.Type.NewAnimals, true);

                      // The offset vector works out to (-0.42, -2.5, 0), since the two-argument
                      // Vector3 constructor sets z to 0; 15 and an empty callback are passed as
                      // given.
                      dailyQuestController.LockOnDogHouse(false, true, new Vector3(-0.42f, 0.42f - 2.92f), 15f, () => { });
                   })
                   .Show();

            });

         }

         if (triggerSystem.IsTriggerReady(Tutorial_DailyQuest_1))
         {
            triggerSystem.DisposeTrigger(Tutorial_DailyQuest_1);
            // The block is marked finished before the hint appears, but the queued event still
            // waits until IsBlockFinished is set after the submit click.
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);

            FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
            // An empty panel that closes neither on click nor on interaction stays up during the
            // one-second wait and is hidden in the delayed callback.
            builder.SetMode(FarmTutorialPanel.Mode.Empty)
                .SetCloseOnClick(false)
                .SetCloseOnInteraction(false)
                .Show();

            DoAfterDelay(1f, () =>
           {
              tutorialPanel.Hide(true);

              // The submit button is looked up by key in the panel's TutorialObjectContainer when
              // the delay ends, not at init.
              RectTransform submitButton = dailyQuestPanel.Value.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("submit_button");

              Vector3 submitButtonPosition = Camera.main.WorldToScreenPoint(submitButton.transform.position);

              // The arrow is offset left by a third of the button width and up by a third of its
              // height; a 300x90 button at (500, 200) gives (400, 230, 0).
              Vector3 arrowPosition = submitButtonPosition - new Vector3(submitButton.rect.width / 3f, -submitButton.rect.height/3f);

              FarmTutorialPanel.Builder builder2 = tutorialPanel.CreateBuilder();
              builder2.SetMode(FarmTutorialPanel.Mode.Arrowed)
              .SetupInteractionZone(TutorialInteractionZone.Mode.Click, submitButtonPosition)
              .SetInteractionZoneSize(new Vector2(100f, 100f))
              .SetInteractionZoneTarget(submitButton.gameObject)
              .SetPopupPosition(new Vector2(gameSize.x * 0.5f, gameSize.y * 0.8f))
              .SetCloseOnClick(false)
              .SetCloseOnInteraction()
              .SetText(Strings.Get("farm_tutorial_daily_quest_1"))
              .SetupArrow(arrowPosition, -90f + 45f, FarmTutorialPanel.ArrowType.Simple)
              .SetOnClick(() =>
              {
                 // One more second passes after the click before IsBlockFinished releases the
                 // queued event.
                 DoAfterDelay(1f, () =>
                 {
                    IsBlockFinished = true;
                 });
              })
              .Show();
           });
         }
      }

      /// <summary>
      /// Unsubscribes itself from RewardShown first so it runs once per subscription. It then turns
      /// on the unlock button's ButtonUnlockAnim child and shows an arrow-only click hint on that
      /// button, switching the animation off when the hint closes.
      /// </summary>
      void OnRewardCollected()
      {
         dailyQuestPanel.Value.RewardShown -= OnRewardCollected;

         Button unlockButton = dailyQuestPanel.Value.GetComponent<TutorialObjectContainer>().GetObject<Button>("unlock_button");
         GameObject unlockButtonAnim = unlockButton.transform.Find("ButtonUnlockAnim").gameObject;
         unlockButtonAnim.SetActive(true);

         Vector2 unlockButtonPosition = Camera.main.WorldToScreenPoint(unlockButton.transform.position);

         FarmTutorialPanel.Builder builder = tutorialPanel.CreateBuilder();
         builder.SetMode(FarmTutorialPanel.Mode.ArrowOnly)
             .SetupInteractionZone(TutorialInteractionZone.Mode.Click, unlockButtonPosition, null)
             .SetInteractionZoneTarget(unlockButton.gameObject)
             .SetCloseOnClick(false)
             .SetCloseOnInteraction()
             .SetOnClose(() =>
             {
                unlockButtonAnim.SetActive(false);
             })
             .Show();
      }
   }
}
