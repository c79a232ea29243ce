/*
 * Teaches the ball-playing interaction on the animal panel in two trigger-driven stages. Stage 0
 * hides the panel's unlock button and subscribes to the ball icon's InteractionStarted and
 * ObjectGoingToFadeOut events. After one second it briefly raises the reminder parameters to fire
 * a tap reminder. When the ball is first about to fade out, a hand animation over it prompts a
 * throw. Stage 1 fades the unlock button back in, stops any reminder coroutine, finishes the block
 * and unsubscribes. Both handlers share tutorialShown, so the hand hint appears at most once.
 */
using DG.Tweening;
using Discord;
using ValroNex.Farm;
using ValroNex.Farm.UI;
using ValroNex.Interactions;
using ValroNex.Triggers;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Tutorial
{
    public class AnimalBallPlayingBlock : TutorialBlock
    {
        private const string Tutorial_Ball_0 = "tutorial_farm_ball_0";
        private const string Tutorial_Ball_1 = "tutorial_farm_ball_1";
        
        private FarmView farmView;
        /// <summary>
        /// Both popup positions are set in InitImpl: centred horizontally, at 80% and 10% of the
        /// screen height.
        /// </summary>
        private Vector2 highPopupPosition;
        private Vector2 lowPopupPosition;
        
        [Dependency]
        protected Reference<Farm.Camera.CameraController> cameraController;
        [Dependency]
        protected Reference<Farm.UI.FarmPanel> farmPanel;
        
        private BallInteractionIcon interactionIcon;

        private Coroutine reminderCoroutine;
        private RectTransform wishSlot;
        private Image unlockBtn;
        /// <summary>
        /// Counts InteractionStarted events; the first one is ignored, and from the second on the
        /// hint is no longer offered.
        /// </summary>
        private int interactionNumber;
        /// <summary>
        /// Set once the hand hint has been shown or the player has interacted twice; after that
        /// both handlers return early.
        /// </summary>
        private bool tutorialShown;
        private AnimalPanel animalPanel;

        protected override void InitImpl()
        {
            BlockId = "tutorial_ball_animal";
            CheckIfActive(BlockId);

            // Scene lookups run once at init, so later code uses whichever FarmView and
            // AnimalPanel existed then.
            farmView = UnityEngine.Object.FindObjectOfType<FarmView>();
            animalPanel = UnityEngine.Object.FindObjectOfType<AnimalPanel>();
            highPopupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.8f);
            lowPopupPosition = new Vector2(gameSize.x / 2, gameSize.y * 0.1f);
        }

        protected override void CheckTriggersImpl()
        {
            if (triggerSystem.IsTriggerReady(Tutorial_Ball_0))
            {
                this.triggerSystem.DisposeTrigger(Tutorial_Ball_0, false);
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.IN_PROGRESS);

                // These widgets are fetched by name from the panel's TutorialObjectContainer.
                // Stage 1 and both handlers reuse these fields, so stage 0 must have run first.
                wishSlot = animalPanel.GetComponent<TutorialObjectContainer>().GetObject<RectTransform>("wish_icon_slot");
                unlockBtn = animalPanel.GetComponent<TutorialObjectContainer>().GetObject<Image>("unlock_btn");
                interactionIcon = wishSlot.gameObject.GetComponentInChildren<BallInteractionIcon>();
                interactionIcon.InteractionStarted += OnInteractionStarted;
                // Fades the unlock button to transparent in 0.2 s and then deactivates it; stage 1
                // reverses this.
                unlockBtn.DOFade(0, 0.2f).OnComplete(() =>
                {
                    unlockBtn.gameObject.SetActive(false);
                });
                interactionIcon.ObjectGoingToFadeOut += OnObjectGoingFadeOut;

                this.DoAfterDelay(1f, () =>
                {
                    // The two bool parameters are true only around the single
                    // activate_tap_reminder notification and are lowered straight after it. The
                    // trigger system therefore sees them set for that event alone.
                    triggerSystem.SetBoolParameter(TriggerBoolParameters.is_ready_for_interaction, true);
                    triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, true);
                    triggerSystem.NotifyEventHappened(TriggerEvents.activate_tap_reminder, 1);
                    triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, false);
                    triggerSystem.SetBoolParameter(TriggerBoolParameters.is_ready_for_interaction, false);
                });
            }
            if (triggerSystem.IsTriggerReady(Tutorial_Ball_1))
            {
                // Sequence: a one-second wait, then reactivate the button, then a 0.2 s fade back
                // to full opacity.
                var seq = DOTween.Sequence();
                seq.AppendInterval(1f);
                seq.AppendCallback(() => { unlockBtn.gameObject.SetActive(true); });
                seq.Append(unlockBtn.DOFade(1, 0.2f));
                
                // Stops a running reminder coroutine through core and clears the field, so a later
                // pass does not stop it again.
                if (reminderCoroutine != null)
                {
                    core.StopCoroutine(reminderCoroutine);
                    reminderCoroutine = null;
                }
                this.triggerSystem.DisposeTrigger(Tutorial_Ball_1, false);
                this.triggerSystem.ChangeBlockStatus(BlockId, BlockStatus.FINISHED);
                // Removing a handler that OnInteractionStarted or OnObjectGoingFadeOut already
                // removed has no effect on a C# event.
                interactionIcon.InteractionStarted -= OnInteractionStarted;
                interactionIcon.ObjectGoingToFadeOut -= OnObjectGoingFadeOut;
            }
        }

        private void OnInteractionStarted(object obj)
        {
            interactionNumber++;
            // The first call only raises the count to 1 and returns. On the second call, the
            // panel's idle timer is reset and both handlers detach, so the hand hint can no longer
            // appear.
            if (tutorialShown || interactionNumber <= 1) return;
            animalPanel.ResetTimeFromLastInteraction();
            tutorialShown = true;
            interactionIcon.InteractionStarted -= OnInteractionStarted;
            interactionIcon.ObjectGoingToFadeOut -= OnObjectGoingFadeOut;
        }

        private void OnObjectGoingFadeOut()
        {
            if (tutorialShown) return;
            interactionIcon.ObjectGoingToFadeOut -= OnObjectGoingFadeOut;
            // The ball stays slowed while the hint is up; ResetSpeed runs on a tap and again in
            // the 3 s fallback below.
            interactionIcon.SlowDown();
            var ballPos = (Vector2) mainCamera.WorldToScreenPoint(interactionIcon.BallInstance.transform.position);
            // The hand target is the ball's screen position shifted left by a quarter of the wish
            // slot's width; a 200-wide slot gives 50 to the left. Both animation points are the
            // same, so the hand stays in place.
            var slotPos = ballPos + new Vector2(-wishSlot.rect.width / 4, 0);
            var handAnimationPositions = new []{slotPos, slotPos};
            var builder = this.tutorialPanel.CreateBuilder();
            builder.SetMode(FarmTutorialPanel.Mode.Empty)
                .SetCloseOnClick(true)
                .SetHandAnimation(handAnimationPositions, 0f)
                .SetCloseOnInteraction(false)
                .SetDisableInputCooldown(0.25f)
                .SetOnClick(() =>
                {
                    interactionIcon.ResetSpeed();
                    interactionIcon.ThrowObject();
                    tutorialPanel.Hide(false);
                })
                .SetOnClose(() =>
                {
                    // On close, reminder permission is raised again 2 s later, and the panel's
                    // idle timer restarts at once.
                    DoAfterDelay(2, () =>
                    {
                        triggerSystem.SetBoolParameter(TriggerBoolParameters.reminder_can_be_shown, true);
                    });
                    animalPanel.ResetTimeFromLastInteraction();
                })
                .Show();
            // Fallback: the panel hides and the speed resets after 3 s, even if the player never
            // taps.
            DoAfterDelay(3, () =>
            {
                tutorialPanel.Hide(false);
                interactionIcon.ResetSpeed();
            });
            // Set after Show, so any later fade-out returns early at the top of this method.
            tutorialShown = true;
        }
    }
}
