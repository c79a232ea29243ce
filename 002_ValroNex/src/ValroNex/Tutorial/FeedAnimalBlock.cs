/*
 * Runs the first animal-feeding tutorial as six trigger-gated steps, checked in a fixed order on
 * every CheckTriggersImpl call. The start step clears IsBlockFinished and queues a
 * TutorialBlockEvent that holds the farm event queue until the unlock button is clicked after the
 * last step. In between, the block silences the match-3 button and fulfills the white sheep's
 * wish, then has the sheep speak. It fades the animal panel's unlock button out during feeding and
 * back in afterwards. A tap reminder is scheduled in case the sheep's resources wish still has no
 * progress after five seconds.
 */
using System;
using UnityEngine;

using ValroNex.Farm;
using ValroNex.Farm.UI;
using ValroNex.Triggers;
using Discord;
using ValroNex.Farm.Info;
using UnityDI;
using ValroNex.Farm.MapObjects.Animals;
using UnityEngine.UI;
using ValroNex.Wishes.Implementations;
using DG.Tweening;
using ValroNex.UI.AttentionCatching;
using ValroNex.Common;
using PlacementIntegrator = ValroNex.Common.PlacementIntegrator;


namespace ValroNex.Tutorial
{
   public class FeedAnimalBlock : TutorialBlock
    {
        private const string Tutorial_Feed_Point_Block_Start = "tutorial_farm_feeding_block_start";
        private const string Tutorial_Feed_Auto_Zoom_To_Animal = "tutorial_farm_feeding_auto_zoom_to_animal";
        private const string Tutorial_Feed_Point_To_Dog = "tutorial_farm_feeding_point_to_dog";
        private const string Tutorial_Feed_Start = "tutorial_farm_feeding_start";
        private const string Tutorial_Feed_End = "tutorial_farm_feeding_end";

        private const string Tutorial_Feed_ShowArrow = "tutorial_farm_feeding_show_arrow";

        /// <summary>
        /// Scene objects cached by InitImpl; the unlock button image is taken from the animal
        /// panel's TutorialObjectContainer.
        /// </summary>
        private ListView animalShopListView;
        private FarmPanel farmPanel;
        private Image unlockBtn;
        private AnimalPanel animalPanel;

      [Dependency]
      protected PlacementIntegrator placements = null;

      [Dependency]
      protected Reference<FarmViewAnimalsInfo> farmViewAnimals = null;

      [Dependency]
      protected Reference<FarmViewEventQueue> eventQueue = null;

      protected override void InitImpl()
      {
         BlockId = "tutorial_feed_animal";

         CheckIfActive(BlockId);

         farmPanel = FindObjectOfType<FarmPanel>();
         animalPanel = FindObjectOfType<AnimalPanel>();

         unlockBtn = animalPanel.GetComponent<TutorialObjectContainer>().GetObject<Image>("unlock_btn");
      }

      protected override void CheckTriggersImpl()
      {
         // The checks are independent, so several ready triggers are handled in this order within
         // one pass.
         CheckStart();
         CheckZoomToAnimal();
         CheckFeedPointToDog();
         CheckFeedStart();
         CheckFeedEnd();
         CheckShowArrow();
      }

      private void CheckStart()
      {
         if (!triggerSystem.IsTriggerReady(Tutorial_Feed_Point_Block_Start))
         {
            return;
         }

         triggerSystem.DisposeTrigger(Tutorial_Feed_Point_Block_Start);

         // Cleared so the queued predicate holds the event queue until CheckShowArrow's click
         // listener sets it.
         IsBlockFinished = false;

         eventQueue.Value.AddEvent(new TutorialBlockEvent(10, () => IsBlockFinished));
      }

      private void CheckZoomToAnimal()
      {
         if (!triggerSystem.IsTriggerReady(Tutorial_Feed_Auto_Zoom_To_Animal))
         {
            return;
         }

         // The block goes in progress and the trigger is disposed before the sheep lookup, so a
         // missing sheep still leaves both done.
         triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
         triggerSystem.DisposeTrigger(Tutorial_Feed_Auto_Zoom_To_Animal);

         Match3ButtonAttention match3Button = farmPanel.GetComponent<TutorialObjectContainer>().GetObject<Match3ButtonAttention>("match_3_btn");
         match3Button.TurnOff();

         AnimalView whiteSheepAnimalView = farmViewAnimals.Value.GetAnimalByType(AnimalType.Sheep_White);

         if (whiteSheepAnimalView != null)
         {
             // If no white sheep is found, only an error is logged and nothing else changes.
             whiteSheepAnimalView.Controller.Wish.Fulfill();
         }
         else
         {
            Log.Error("Tutorial needs small sheep but finds none.Tutorial block will be disposed.");
         }
      }

      private void CheckFeedPointToDog()
      {
         if (!triggerSystem.IsTriggerReady(Tutorial_Feed_Point_To_Dog))
         {
            return;
         }

         AnimalView pointSheepAnimalView = farmViewAnimals.Value.GetAnimalByType(AnimalType.Sheep_White);
         if (pointSheepAnimalView != null)
         {
            // Passes the speech key and 3.5 to Say; without a sheep the speech is skipped but the
            // trigger is still disposed.
            pointSheepAnimalView.Say("farm_tutorial_animal_feed_1", 3.5f);
         }
         triggerSystem.DisposeTrigger(Tutorial_Feed_Point_To_Dog);
      }

      private void CheckFeedStart()
      {
         if (!triggerSystem.IsTriggerReady(Tutorial_Feed_Start))
         {
            return;
         }

         // The zoom trigger is disposed again here, this time with true as the second argument.
         triggerSystem.DisposeTrigger(Tutorial_Feed_Auto_Zoom_To_Animal, true);
         triggerSystem.DisposeTrigger(Tutorial_Feed_Start);

         // Fades the unlock button to transparent over 0.2 s and then disables the image;
         // CheckFeedEnd enables it again.
         unlockBtn.DOFade(0f, 0.2f)
             .OnComplete(() =>
             {
                unlockBtn.enabled = false;

             });

         DoAfterDelay(1f, () =>
         {
            // The reminder flag is turned on one second after feeding starts.
            triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, true);
         });

         // After five seconds, activate_tap_reminder fires only if the sheep exists, its wish is a
         // ResourcesWish, and that wish's progress is zero or less.
         DoAfterDelay(5f, () =>
         {
            AnimalView whiteSheepAnimalView = farmViewAnimals.Value.GetAnimalByType(AnimalType.Sheep_White);

            ResourcesWish wish = whiteSheepAnimalView != null ? whiteSheepAnimalView.Controller.Wish as ResourcesWish : null;
            if (wish != null && wish.Progress <= 0f)
            {
               triggerSystem.NotifyEventHappened(TriggerEvents.activate_tap_reminder);
            }
         });
      }

      private void CheckFeedEnd()
      {
         if (!triggerSystem.IsTriggerReady(Tutorial_Feed_End))
         {
            return;
         }

         triggerSystem.DisposeTrigger(Tutorial_Feed_End);

         unlockBtn.enabled = true;
         // Starts from transparent white so the 0.2 s fade-in runs from alpha 0 to 1.
         unlockBtn.color = new Color(1, 1, 1, 0);
         unlockBtn.DOFade(1f, 0.2f);
         animalPanel.ResetTimeFromLastInteraction();
         triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, true);
         // Logged through the injected PlacementIntegrator with the tutorial-complete placement
         // constant.
         placements.LogPlacement(KontagentIntegrator.Placement_TutorialComplete);
      }

      private void CheckShowArrow()
      {
         if (!triggerSystem.IsTriggerReady(Tutorial_Feed_ShowArrow))
         {
            return;
         }

         triggerSystem.DisposeTrigger(Tutorial_Feed_ShowArrow);
         // The block is marked finished here, but the queued event is held until the unlock button
         // is clicked.
         triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);

         unlockBtn.transform.Find("ButtonUnlockAnim").gameObject.SetActive(true);
         // The listener is added to the button's onClick and is not removed here; its first click
         // releases the event queued in CheckStart.
         unlockBtn.GetComponent<Button>().onClick.AddListener(() =>
         {
            IsBlockFinished = true;
         });
      }
   }
}
