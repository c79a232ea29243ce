/*
 * Points a hand at a wish icon to remind an idle player to tap it, whenever the reminder trigger
 * is ready. A minimum gap of DelayFromLastTutorial seconds since the last closed reminder is
 * enforced: if it has not elapsed, the check is rescheduled for the remaining time. Each shown
 * reminder resets the trigger and the interaction timer, and its close callback resets them again,
 * disables the reminder_can_be_shown parameter and records the close time. The reminderShown flag
 * keeps a second reminder from stacking on one still open.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.Camera;
using ValroNex.Farm.UI;
using ValroNex.Triggers;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;

namespace ValroNex.Tutorial
{
    public class TapReminderBlock : TutorialBlock
    {
        private const string Tutorial_Tap_Reminder = "tutorial_tap_reminder";
        private const float DelayFromLastTutorial = 2f;

        [Dependency]
        protected Reference<CameraController> cameraController;

        [Dependency]
        protected Reference<FarmPanel> farmPanel;

        [Dependency]
        protected UiManager uiManager;

        private FarmView farmView;

        /// <summary>
        /// Both computed in InitImpl from gameSize.
        /// </summary>
        private Vector2 highPopupPosition;
        private Vector2 lowPopupPosition;
        /// <summary>
        /// Set each time a reminder is shown, to the wish slot of the animal panel or, failing
        /// that, of the daily bonus panel.
        /// </summary>
        private RectTransform wishSlot;

        /// <summary>
        /// Time.time when the last reminder closed; it starts at 0, so the first reminder needs
        /// more than 2 s of game time.
        /// </summary>
        private float lastTutorialTime;
        /// <summary>
        /// True from when a reminder is shown until its close callback runs.
        /// </summary>
        private bool reminderShown;

        public TapReminderBlock()
        {
        }

        protected override void InitImpl()
        {
            this.BlockId = Tutorial_Tap_Reminder;
            this.CheckIfActive(this.BlockId);

            // Looked up once at init with FindObjectOfType.
            this.farmView = FindObjectOfType<FarmView>();

            this.highPopupPosition = new Vector2(this.gameSize.x / 2.0f, this.gameSize.y * 0.8f);
            this.lowPopupPosition = new Vector2(this.gameSize.x / 2.0f, this.gameSize.y * 0.1f);
        }

        protected override void CheckTriggersImpl()
        {
            if (this.triggerSystem.IsTriggerReady(Tutorial_Tap_Reminder))
            {
                if (IsNecessaryTimePassed())
                {
                    
                    this.triggerSystem.ChangeBlockStatus(this.BlockId, BlockStatus.IN_PROGRESS);

                    // Resetting happens before the early returns below, so the trigger and
                    // interaction timer are cleared even when nothing ends up shown.
                    Reset();

                    if (this.reminderShown)
                    {
                        return;
                    }
                    if (this.uiManager.HasActiveDialogs)
                    {
                        return;
                    }

                    var animalPanel = FindObjectOfType<AnimalPanel>();
                    var dailyBonusPanel = FindObjectOfType<DailyBonusPanel>();
                    // The daily bonus container is only fetched when that panel exists, so
                    // dailyBonusSlots is null whenever the panel is missing.
                    var dailyBonusSlots = dailyBonusPanel != null ? dailyBonusPanel.GetComponent<TutorialObjectContainer>() : null;
                    if (animalPanel == null && dailyBonusSlots == null)
                    {
                        return; // the zoom was left: no wish icon to point at
                    }

                    this.reminderShown = true;

                    // The animal panel's slot is preferred; when the animal panel is missing or
                    // has no such slot, the daily bonus slot is used instead.
                    wishSlot = animalPanel != null ? animalPanel.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("wish_icon_slot") : null;
                    var isUsingDailyBonusSlot = false;
                    if (wishSlot == null)
                    {
                        isUsingDailyBonusSlot = true;
                        wishSlot = dailyBonusSlots.GetObject<RectTransform>("wish_icon_slot");
                    }
                    
                    var wishIconCenter = this.wishSlot.position;
                    var viewportPosition = (Vector2)this.mainCamera.WorldToScreenPoint(wishIconCenter);

                    // Moves the hand a quarter of the slot width left; for the daily bonus slot it
                    // also moves up half the height, e.g. a 120×80 slot at (400, 300) gives (370,
                    // 340).
                    viewportPosition += new Vector2(-this.wishSlot.rect.width / 4f, 0f);
                    if (isUsingDailyBonusSlot)
                    {
                        viewportPosition += new Vector2(0f, this.wishSlot.rect.height / 2f);
                    }
                    var popupPosition = viewportPosition + new Vector2(0f, 50f);

                    var tutorialBuilder = this.tutorialPanel.CreateBuilder();
                        tutorialBuilder.SetMode(FarmTutorialPanel.Mode.Empty)
                            .SetCloseOnClick(false)
                            .SetHandAnimation(new[] { viewportPosition, viewportPosition })
                            .SetCloseOnInteraction(true)
                            .SetDisableInputCooldown(0.25f)
                            .SetupInteractionZone(TutorialInteractionZone.Mode.Click, viewportPosition)
                            .SetInteractionZoneSize(new Vector2(410f, 410f))
                            .SetOnClose(() =>
                            {
                                // Closing clears the trigger again and stamps lastTutorialTime,
                                // which starts the next 2-second gap.
                                Reset();

                                this.reminderShown = false;
                                this.triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, false);
                                this.lastTutorialTime = Time.time;
                            })
                            ;
                        tutorialBuilder.Show();
                }
                else
                {
                    // Remaining wait: if the last reminder closed at 10.0 and Time.time is 11.5,
                    // delay is 2 − 1.5 = 0.5 s.
                    var delay = DelayFromLastTutorial - (Time.time - this.lastTutorialTime);
                    Debug.Log("IsNecessaryTimeNotPassed " + delay);
                    DoAfterDelay(delay, () =>
                    {
                        // Re-runs the whole check, so the trigger must still be ready at that
                        // point for anything to happen.
                        this.CheckTriggersImpl();
                    });
                }
            }
        }
        
        private bool IsNecessaryTimePassed()
        {
            // Strictly greater, so exactly 2 s after the last close still counts as too soon.
            return Time.time - this.lastTutorialTime > DelayFromLastTutorial;
        }

        private void Reset()
        {
            // Clears the reminder trigger and zeroes the time_since_last_interaction parameter.
            this.triggerSystem.ResetTrigger(Tutorial_Tap_Reminder);
            this.triggerSystem.SetIntParameter(TriggerIntParameters.time_since_last_interaction, 0);
        }

    }
}
