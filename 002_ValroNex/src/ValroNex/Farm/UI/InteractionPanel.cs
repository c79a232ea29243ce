/*
 * Hosts the wish icon for the current animal interaction and relays its events. StartInteraction
 * returns any previous icon to the pool, takes a prefab from the interactor, subscribes to the
 * icon's events and publishes the interaction type and resource to the trigger system. Icon
 * callbacks update the level indicator, the interactor's progress and this panel's events.
 * FixedUpdate counts the time since the last icon activity, raises InteractionStopped after half a
 * second of quiet and pushes whole seconds to the trigger system for reminders. A complete
 * interaction records tutorials, resets the trigger parameters and returns the icon to the pool.
 */
using System;
using System.Linq;
using UnityEngine;
using Time = UnityEngine.Time;
using UnityEngine.UI;
using UnityDI;
using Discord;
using DG.Tweening;
using GameObjectPool = ValroNex.GameObjectPooling.GameObjectPool;

namespace ValroNex.Farm.UI
{
    [InjectableSceneObject]
    public class InteractionPanel : BaseMonoBehaviour
    {
        [GetComponent(ComponentLocation.Self)]
        private CanvasGroup canvasGroup;
        [GetComponent(ComponentLocation.Children, ChildName = "WishIconSlot")]
        private Transform wishIconSlot;
        [GetComponent(ComponentLocation.Children, ChildName = "LevelIndicator")]
        private AnimalLevelProgressIndicator levelIndicator;

        [Dependency]
        protected Triggers.TriggerSystem triggerSystem;
        [Dependency]
        protected GameObjectPool objectPool;
			
        public event Action<object, bool> InteractionStarted = (object data, bool isFirst) => { };
        public event Action<float> InteractionProgress = (float amount) => { };
        public event Action InteractionStopped = () => { };
        public event Action<bool> InteractionFinished = (bool isComplete) => { };
        public event Action WishIconPointDown = () => { };
        public event Action WishIconPointUp = () => { };

        //state
        private float timeFromLastInteraction;
        /// <summary>
        /// Holds the last whole-second value sent to time_since_last_interaction; CheckForRemind
        /// writes only when the truncated timer moves past it.
        /// </summary>
        private int timeFromLastInteractionClamped;
        private Interactions.InteractionIcon currentIcon;
        private Wishes.WishInteractor currentInteractor;
        private bool HasInteractor => currentInteractor != null;
        /// <summary>
        /// True from an icon's start event until either half a second passes without start or
        /// progress events, or a complete finish arrives.
        /// </summary>
        private bool interactionRunning;
        private ParticleSystem wishIconEffect;
        private GameObject currentWishObject;

        private void Awake()
        {
            BuildUp();
            // The effect is found once in Awake among the wish icon slot's children, after
            // BuildUp.
            wishIconEffect = BaseMonoBehaviour.GetComponentInChildren<ParticleSystem>(wishIconSlot.gameObject, "WishObjEffect", true);
        }

        public void StartInteraction(MapObjects.Animals.AnimalView owner, Wishes.WishInteractor interactor)
        {
            ResetReminders();
            // A previous icon that is still shown is unsubscribed, and its object is returned to
            // the pool before the new one is taken.
            if (currentIcon != null)
            {
                ClearWishIcon();
                objectPool.Put(currentWishObject);
            }
            currentInteractor = interactor;
            currentWishObject = currentInteractor.GetInteractionPrefab(wishIconSlot);
            currentIcon = CreateWishIcon(currentWishObject, owner);
            var swipeIcon = currentIcon as Interactions.SwipeInteractionIcon;
            // Only swipe icons receive the interactor's interaction count and current progress.
            if (swipeIcon != null)
                swipeIcon.Init(currentInteractor.InteractionNumber, currentInteractor.Progress);
            levelIndicator.Show();
            levelIndicator.UpdateInteractionProgress(0);

            triggerSystem.SetBoolParameter(Triggers.TriggerBoolParameters.is_ready_for_interaction, true);
            triggerSystem.SetStringParameter(Triggers.TriggerStringParameters.interaction_type, currentInteractor.InteractionType.ToString().ToLower());
            triggerSystem.SetStringParameter(Triggers.TriggerStringParameters.interaction_resource, currentInteractor.Resource.ToString().ToLower());
        }

        private Interactions.InteractionIcon CreateWishIcon(GameObject wishIconObject, MapObjects.Animals.AnimalView owner)
        {
            var iconView = wishIconObject.GetComponent<Interactions.InteractionIcon>();
            iconView.Owner = owner;
            iconView.InteractionStarted += OnInteractionStarted;
            iconView.InteractionEnded += OnInteractionFinished;
            iconView.InteractionProgress += OnInteractionProgress;
            iconView.PointerDown += OnWishIconPointDown;
            iconView.PointerUp += OnWishIconPointUp;
            iconView.SetActive(true);
            return iconView;
        }

        private void ClearWishIcon()
        {
            if (currentIcon == null)
            {
                return;
            }

            currentIcon.SetActive(false);
            currentIcon.InteractionStarted -= OnInteractionStarted;
            currentIcon.InteractionProgress -= OnInteractionProgress;
            currentIcon.InteractionEnded -= OnInteractionFinished;
            currentIcon.PointerUp -= OnWishIconPointUp;
            currentIcon.PointerDown -= OnWishIconPointDown;
            // Calling the pointer-up handler here turns reminders back on and raises
            // WishIconPointUp, so listeners never stay in a pressed state after the icon goes
            // away.
            OnWishIconPointUp();
            currentIcon = null;
            // With the interactor cleared, FixedUpdate stops counting and Progress reads 0.
            currentInteractor = null;
        }

        public void Show()
        {
            canvasGroup.DOFade(1, 0.2f);
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        public void Hide()
        {
            canvasGroup.DOFade(0, 0.2f);
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        private void FixedUpdate()
        {
            // Without an interactor, the timer freezes and no reminder values are sent.
            if (!HasInteractor)
            {
                return;
            }

            timeFromLastInteraction += Time.fixedDeltaTime;

            // Half a second with no start or progress event ends a running interaction, for
            // example after 25 steps at Unity's default 0.02 s fixed step.
            if (timeFromLastInteraction >= 0.5f && interactionRunning)
            {
                InteractionStopped();
                interactionRunning = false;
            }

            CheckForRemind();
        }

        private void CheckForRemind()
        {
            bool goodValue = true;
            // The cast truncates, so 2.7 s gives 2. The trigger is set only when this whole-second
            // value changes, so at most once per second.
            int intTime = (int)timeFromLastInteraction;
            var remindersEnabled = triggerSystem.GetBoolValue(Triggers.TriggerBoolParameters.reminder_can_be_shown);

            if (timeFromLastInteractionClamped == intTime)
            {
                return;
            }

            timeFromLastInteractionClamped = intTime;
            // While reminders are disabled, the parameter is held at 0 instead of the elapsed
            // seconds.
            int value = (remindersEnabled == goodValue) ? intTime : 0;
            triggerSystem.SetIntParameter(Triggers.TriggerIntParameters.time_since_last_interaction, value);
        }

        private void OnInteractionStarted(object data)
        {
            // isFirst is true only when no interaction was running, so repeated start events
            // within one run report false.
            InteractionStarted(data, !interactionRunning);
            levelIndicator.OnInteractionStarted();
            interactionRunning = true;
            timeFromLastInteraction = 0f;
        }

        private void OnInteractionProgress(float amount)
        {
            timeFromLastInteraction = 0f;
            // This writes through to the interactor's Progress, and the write is dropped when
            // there is no interactor.
            Progress = amount;
            if (HasInteractor)
            {
                levelIndicator.UpdateInteractionProgress(amount);
                InteractionProgress(amount);
            }
        }

        private void OnInteractionFinished(bool isComplete)
        {
            InteractionFinished(isComplete);
            levelIndicator.OnInteractionFinished();

            // An incomplete finish leaves the icon and interactor in place, so the same
            // interaction can continue.
            if (!isComplete)
            {
                return;
            }

            levelIndicator.OnInteractionCompleted();
            levelIndicator.Hide();
            // These reads of currentInteractor must come before ClearWishIcon, which sets it to
            // null.
            triggerSystem.AddToSet(Triggers.TriggerSetParameters.used_interaction_tutorials, currentInteractor.Resource.ToString().ToLower());
            triggerSystem.AddToSet(Triggers.TriggerSetParameters.used_interaction_tutorials, currentInteractor.InteractionType.ToString().ToLower());
            triggerSystem.SetBoolParameter(Triggers.TriggerBoolParameters.reminder_can_be_shown, true);
            triggerSystem.NotifyEventHappened(Triggers.TriggerEvents.animal_interaction_finished);
            ResetTriggerParameters();
            ClearWishIcon();
            // currentWishObject still refers to the finished icon's object here, because
            // ClearWishIcon does not clear that field.
            objectPool.Put(currentWishObject);
            interactionRunning = false;
        }

        private void OnWishIconPointDown()
        {
            PointerAction(false);
            WishIconPointDown();
        }

        /// <summary>
        /// Pressing the icon turns reminders off and releasing it turns them back on, through the
        /// same trigger flag that CheckForRemind reads.
        /// </summary>
        private void PointerAction(bool showReminder)
        {
            triggerSystem.SetBoolParameter(Triggers.TriggerBoolParameters.reminder_can_be_shown, showReminder);
        }

        private void OnWishIconPointUp()
        {
            PointerAction(true);
            WishIconPointUp();
        }

        public void OnTap()
        {
            if (currentIcon != null)
            {
                currentIcon.OnTap();
            }

            // Below 90% progress, a tap fires the reminder event for combing or feeding; other
            // interaction types fire nothing.
            if (HasInteractor && currentInteractor.Progress < 0.9f)
            {
                if (currentInteractor.InteractionType == Wishes.AnimalWishSettings.InteractionType.Combing)
                {
                    triggerSystem.NotifyEventHappened(Triggers.TriggerEvents.activate_comb_reminder);
                }
                else if (currentInteractor.InteractionType == Wishes.AnimalWishSettings.InteractionType.Feeding)
                {
                    triggerSystem.NotifyEventHappened(Triggers.TriggerEvents.activate_tap_reminder);
                }
            }
        }

        //progress
        private float Progress
        {
            get
            {
                return HasInteractor ? currentInteractor.Progress : 0;
            }

            set
            {
                if (HasInteractor)
                {
                    currentInteractor.Progress = value;
                }
            }	
        }

        //lock
        public bool LockToHide
        {
            get
            {
                // Hiding is held off while an interaction runs, or for one second after the latest
                // activity while an interactor exists.
                return (HasInteractor && timeFromLastInteraction < 1f) || interactionRunning;
            }
        }

        /// <summary>
        /// This also zeroes both timers, so after a reset CheckForRemind sends nothing until a full
        /// second has passed.
        /// </summary>
        public void ResetTriggerParameters()
        {
            triggerSystem.SetBoolParameter(Triggers.TriggerBoolParameters.is_ready_for_interaction, false);
            triggerSystem.SetStringParameter(Triggers.TriggerStringParameters.interaction_type, "none");
            triggerSystem.SetStringParameter(Triggers.TriggerStringParameters.interaction_resource, "none");
            triggerSystem.SetIntParameter(Triggers.TriggerIntParameters.time_since_last_interaction, 0);
            timeFromLastInteraction = 0;
            timeFromLastInteractionClamped = 0;
        }

        private void ResetReminders()
        {
            triggerSystem.ResetTrigger("tutorial_tap_reminder");
            triggerSystem.ResetTrigger("tutorial_comb_reminder");
        }
		
        //wishIcon time from last interaction time
        internal void ResetTimeFromLastInteraction()
        {
            // Unlike ResetTriggerParameters, this leaves the readiness, type and resource
            // parameters untouched.
            timeFromLastInteraction = 0;
            timeFromLastInteractionClamped = 0;
            triggerSystem.SetIntParameter(Triggers.TriggerIntParameters.time_since_last_interaction, 0);
        }
        
        //wish icon lock
        public void Lock()
        {
            // Lock and Unlock only play and stop the wish icon particle effect; they do not block
            // input.
            wishIconEffect.Play();
        }

        public void Unlock()
        {
            wishIconEffect.Stop();
        }
    }
}
