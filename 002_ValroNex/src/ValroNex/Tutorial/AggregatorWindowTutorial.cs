/*
 * Runs a three-step tutorial for the aggregator window, driven by keyed triggers that
 * CheckTriggersImpl polls from the trigger system. Each ready key is sent by its index to one
 * handler. Step 0 queues a reminder event on the farm view queue. Step 1 points an arrow at the
 * aggregator button and fires the button's click when the player taps it. Step 2 shows a
 * tap-to-continue popup that makes the panel's go button pulse and marks the block finished. Every
 * handler disposes its own trigger before doing anything else.
 */
using System;
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Aggregator;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;

namespace ValroNex.Tutorial
{
    public class AggregatorWindowTutorial : TutorialBlock
    {
        private const string BLOCK_ID = "tutorial_aggregator_window";
        private const int TRIGGER_COUNT = 3;
        /// <summary>
        /// Built once per instance from BLOCK_ID and the index, giving
        /// "tutorial_aggregator_window_0" to "tutorial_aggregator_window_2". Position in this array
        /// is the number the switch in CheckTriggersImpl uses to choose a handler.
        /// </summary>
        private readonly string[] TRIGGER_KEYS = GetTriggerKeys();
        [Dependency]
        private Reference<FarmViewEventQueue> eventQueue;
        [Dependency]
        protected Reference<Farm.UI.FarmPanel> farmPanel;

        /// <summary>
        /// Static so it can initialise the instance field at its declaration, before any
        /// constructor body runs.
        /// </summary>
        private static string[] GetTriggerKeys()
        {
            var triggerKeys = new string[TRIGGER_COUNT];
            for (int i = 0; i < TRIGGER_COUNT; i++)
            {
                triggerKeys[i] = String.Format("{0}_{1}", BLOCK_ID, i);
            }
            return triggerKeys;
        }

        protected override void InitImpl()
        {
            BlockId = BLOCK_ID;
            CheckIfActive(BlockId);
        }

        protected override void CheckTriggersImpl()
        {
            // All three keys are checked on every pass in ascending order, so several ready
            // triggers can be handled in a single call.
            for (int i = 0; i < TRIGGER_COUNT; i++)
            {
                var key = TRIGGER_KEYS[i];
                if (!triggerSystem.IsTriggerReady(key))
                    continue;
                switch (i)
                {
                    case 0:
                        OnZerothTrigger(key);
                        break;
                    case 1:
                        OnFirstTrigger(key);
                        break;
                    case 2:
                        OnSecondTrigger(key);
                        break;
                }
            }
        }

        /// <summary>
        /// Passed as a method group to TutorialBlockEvent, so the event reads IsBlockFinished when
        /// it invokes the delegate, not when the event is built.
        /// </summary>
        private bool IsFinished()
        {
            return IsBlockFinished;
        }

        private void OnZerothTrigger(string triggerKey)
        {
            DisposeTrigger(triggerKey);
            var tutorialEvent = new TutorialBlockEvent(TutorialEventType.RemindAboutAggregator, IsFinished);
            eventQueue.Value.AddEvent(tutorialEvent);
        }

        private void OnFirstTrigger(string triggerKey)
        {
            SetBlockState(BlockStatus.IN_PROGRESS);
            DisposeTrigger(triggerKey);
            // Looked up before the delay and captured by both closures below, so the arrow
            // placement and the final click use the same button.
            var button = UnityEngine.Object.FindObjectOfType<AggregatorButton>();
            ShowEmptyBuilder();
            // The content shown by ShowEmptyBuilder stays up for 0.5 s; the callback clears it
            // with ClearTutorialPanel and then builds the arrowed popup.
            DoAfterDelay(0.5f, () =>
            {
                farmPanel.Value.SetLocked(false);
                var btnTransform = button.GetComponent<RectTransform>();
                // The arrow tip is offset from the button's screen point by 0.4 of its rect size.
                // Subtracting (-width, height)·0.4 moves it right by 0.4·width and down by
                // 0.4·height. Example: a 100×50 button at (500, 300) gives (540, 280).
                var arrowPos = Camera.main.WorldToScreenPoint(btnTransform.position) - new Vector3(-btnTransform.rect.width, btnTransform.rect.height) * 0.4f;
                var popupPos = GetDefaultPopupPosition();
                var buttonPos = Camera.main.WorldToScreenPoint(btnTransform.position);
                ClearTutorialPanel();
                var builder = this.tutorialPanel.CreateBuilder();
                // Close-on-click is off and close-on-interaction is on, so the popup stays up
                // until the player taps the zone over the button. OnClose then invokes that
                // button's onClick, so the tap still runs the button's own handler.
                builder.SetMode(FarmTutorialPanel.Mode.Arrowed)
                    .SetupArrow(arrowPos, 135, FarmTutorialPanel.ArrowType.Simple)
                    .SetPopupPosition(popupPos)
                    .SetText(Strings.Get("tutorial_aggregator_window_0"))
                    .SetupInteractionZone(TutorialInteractionZone.Mode.Click, buttonPos, btnTransform.gameObject)
                    .SetInteractionZoneSize(btnTransform.rect.size)
                    .SetCloseOnClick(false)
                    .SetCloseOnInteraction(true)
                    .SetDogAnimationType(DogUIPreview.GreetingAnimations.Barks)
                    .SetOnClose(() =>
                    {
                        var buttonComp = button.gameObject.GetComponent<UnityEngine.UI.Button>();
                        if (buttonComp != null)
                        {
                            buttonComp.onClick.Invoke();
                        }
                    })
                    .Show();
            });
        }

        private void OnSecondTrigger(string triggerKey)
        {
            DisposeTrigger(triggerKey);
            ShowEmptyBuilder();
            DoAfterDelay(0.1f, () => {
                // The popup is centred horizontally and placed 10% of the screen height below the
                // middle. Example: a 1080×1920 game size gives (540, 768).
                var popupPos = new Vector2(gameSize.x / 2, gameSize.y / 2 - gameSize.y * 0.1f);
                ClearTutorialPanel();
                var builder = this.tutorialPanel.CreateBuilder();
                builder.SetMode(FarmTutorialPanel.Mode.Simple)
                    .SetPopupPosition(popupPos)
                    .SetText(Strings.Get("tutorial_aggregator_window_1"))
                    .SetCloseOnClick(true)
                    .SetTapToContinue()
                    .SetOnClose(() =>
                    {
                        // Runs when the popup closes. It finds the aggregator panel, sets the
                        // Pulse bool on the Animator of its child named "buttonGo", and only then
                        // marks the block FINISHED.
                        var panel = UnityEngine.Object.FindObjectOfType<AggregatorPanel>();
                        var goButton = BaseMonoBehaviour.GetComponentInChildren<Animator>(panel.gameObject, "buttonGo");
                        goButton.SetBool("Pulse", true);
                        SetBlockState(BlockStatus.FINISHED);
                    })
                    .Show();
            });
        }

        private void DisposeTrigger(string key)
        {
            triggerSystem.DisposeTrigger(key, false);
        }

        private void SetBlockState(BlockStatus state)
        {
            triggerSystem.ChangeBlockStatus(BlockId, state);
        }
    }
}
