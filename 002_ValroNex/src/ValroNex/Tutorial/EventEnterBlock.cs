/*
 * Guides the player to the event entry panel in two triggered steps. The first step marks the
 * block in progress and queues a TutorialBlockEvent that holds the farm event queue until
 * IsBlockFinished turns true. The second step polls once a second until the GoToEventPanel reports
 * active. It then points an arrow at the event_enter_panel object and finishes the block when that
 * popup closes.
 */
using System;
using UnityEngine;

using ValroNex.Triggers;
using ValroNex.UI;
using ValroNex.Farm;
using ValroNex.Farm.UI;
using Discord;
using UnityDI;
using ValroNex.Farm.Info;
using DG.Tweening;
using ValroNex.Common;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Events.UI;
using ValroNex.Events;

namespace ValroNex.Tutorial
{
    public class EventEnterBlock : TutorialBlock
   {
      private const string Tutorial_Event_Enter_0 = "tutorial_event_enter_0";
      private const string Tutorial_Event_Enter_1 = "tutorial_event_enter_1";

      [Dependency]
      private Reference<FarmPanel> farmPanel = null;

      [Dependency]
      private Reference<FarmViewEventQueue> eventQueue = null;

      /// <summary>
      /// Found once in InitImpl through its behaviour component, then checked by TryShowTutorial on
      /// each retry.
      /// </summary>
      private GoToEventPanel eventPanel;

      protected override void InitImpl()
      {
         BlockId = "tutorial_event_enter";

         CheckIfActive(BlockId);

         eventPanel = FindObjectOfType<GoToEventPanelBehaviour>();
      }

      protected override void CheckTriggersImpl()
      {
         if (triggerSystem.IsTriggerReady(Tutorial_Event_Enter_0))
         {
            triggerSystem.DisposeTrigger(Tutorial_Event_Enter_0);
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);
            // The predicate reads IsBlockFinished on each evaluation; closeAction is what sets it
            // true.
            eventQueue.Value.AddEvent(new TutorialBlockEvent(100, () => IsBlockFinished));
         }

         // This trigger is disposed only when the popup closes, inside closeAction.
         if (triggerSystem.IsTriggerReady(Tutorial_Event_Enter_1))
         {
            TryShowTutorial();
         }
      }

      /// <summary>
      /// Reschedules itself every second through DoAfterDelay, with no limit on retries, until the
      /// panel is active.
      /// </summary>
      private void TryShowTutorial()
      {
         if (eventPanel.IsActive)
         {
            ShowTutorial();
         }
         else
         {
            DoAfterDelay(1f, TryShowTutorial);
         }
      }

      private void ShowTutorial()
      {
         RectTransform eventPanelTransform = farmPanel.Value.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("event_enter_panel");

         Vector3 targetPosition = mainCamera.WorldToScreenPoint(eventPanelTransform.transform.position);
         Vector3 arrowPosition = mainCamera.WorldToScreenPoint(eventPanelTransform.transform.position);

         // Runs on popup close: it releases the queued event, disposes the second trigger and
         // marks the block finished.
         Action closeAction = () =>
         {
            IsBlockFinished = true;
            triggerSystem.DisposeTrigger(Tutorial_Event_Enter_1);
            triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
         };

         tutorialPanel.CreateBuilder()
             .SetMode(FarmTutorialPanel.Mode.Arrowed)
             .SetupArrow(arrowPosition + new Vector3(20, -50, 0), 135f + 0f, FarmTutorialPanel.ArrowType.Simple)
             .SetupInteractionZone(TutorialInteractionZone.Mode.Click, targetPosition, eventPanelTransform.gameObject)
             .SetInteractionZoneSize(new Vector2(100, 100))
             .SetCloseOnClick(false)
             .SetCloseOnInteraction()
             .SetPopupPosition(new Vector2(gameSize.x / 2f, gameSize.y / 3f))
             .SetText(Strings.Get("farm_tutorial_event_enter"))
             .SetOnClose(closeAction)
             .Show();
      }
   }
}
