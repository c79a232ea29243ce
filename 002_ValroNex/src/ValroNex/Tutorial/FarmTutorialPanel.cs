/*
 * Drives the farm tutorial overlay. Callers get a Builder from CreateBuilder, chain setters to
 * describe one step (text popup, arrow, hand, flash light, interaction zone, dog greeting,
 * callbacks) and call Show. Show makes that builder the current step and lays out each assigned
 * child object from it. Clicks on the panel and interactions reported by the zone go to the
 * current builder's onClick and may then close the step, which hides the panel and fires onClose.
 * Only Show and Hide set current and IsShowing, and they set both, so current is non-null whenever
 * IsShowing is true.
 */
using System;
using Discord;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroNex.Tutorial
{
    [InjectableSceneObject]
    public class FarmTutorialPanel : BaseMonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Only Arrowed and ArrowOnly switch the arrow on; Show decides separately when the text
        /// popup appears.
        /// </summary>
        public enum Mode
        {
            Empty,
            Simple,
            Arrowed,
            ArrowOnly
        }

        public enum ArrowType
        {
            Simple,
            Long,
            Swap
        }

        [SerializeField] private GameObject content;
        [SerializeField] private GameObject textPopup;
        [SerializeField] private Text text;
        [SerializeField] private GameObject tapToContinue;
        [SerializeField] private RectTransform arrow;
        [SerializeField] private RectTransform hand;
        [SerializeField] private RectTransform flashLight;
        [SerializeField] private TutorialInteractionZone interactionZone;
        [SerializeField] private DogUIPreview dogPreview;

        /// <summary>
        /// The step on screen. Close and the delayed tap-to-continue action compare against it by
        /// reference, so a builder that has been replaced is ignored.
        /// </summary>
        private Builder current;
        /// <summary>
        /// Time.time before which clicks and interactions are dropped; Show sets it from the
        /// builder's cooldown.
        /// </summary>
        private float inputEnabledTime;

        public bool IsShowing { get; private set; }

        public Builder CreateBuilder()
        {
            return new Builder(this);
        }

        public void Hide(bool instantly = false)
        {
            IsShowing = false;
            current = null;
            if (content != null)
                content.SetActive(false);
        }

        /// <summary>
        /// IsShowing is checked before current is read, because Hide nulls current; Empty steps
        /// never get the popup back.
        /// </summary>
        public void ForceShowTextPopup()
        {
            if (IsShowing && current.mode != Mode.Empty && textPopup != null)
                textPopup.SetActive(true);
        }

        public void SetTapToContinueEnabled(bool enabled)
        {
            if (tapToContinue != null)
                tapToContinue.SetActive(enabled);
        }

        /// <summary>
        /// A click anywhere on the panel runs the step's onClick. It then closes the step, which is
        /// the default because closeOnClick starts true, or with showAfterWrongClick it brings the
        /// text popup back.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsShowing || UnityEngine.Time.time < inputEnabledTime)
                return;
            // Captured before onClick runs, because onClick may show another step and replace
            // current.
            var builder = current;
            if (builder.onClick != null)
                builder.onClick();
            // If onClick has already moved to another step, Close does nothing, so the new step
            // stays up.
            if (builder.closeOnClick)
                Close(builder);
            else if (builder.showAfterWrongClick)
                ForceShowTextPopup();
        }

        /// <summary>
        /// Raised by the interaction zone. It uses the same cooldown and onClick handling as a
        /// click, but closes the step only when closeOnInteraction is set, and that field starts
        /// false.
        /// </summary>
        private void OnInteraction()
        {
            if (!IsShowing || UnityEngine.Time.time < inputEnabledTime)
                return;
            var builder = current;
            if (builder.onClick != null)
                builder.onClick();
            if (builder.closeOnInteraction)
                Close(builder);
        }

        /// <summary>
        /// Hide runs before onClose, so an onClose that shows the next step is not undone by this
        /// Hide.
        /// </summary>
        private void Close(Builder builder)
        {
            if (current != builder)
                return;
            Hide();
            if (builder.onClose != null)
                builder.onClose();
        }

        private void Show(Builder builder)
        {
            current = builder;
            IsShowing = true;
            if (content != null)
                content.SetActive(true);
            // Example: a cooldown of 0.25 at Time.time 10 ignores input until 10.25. If the
            // builder's cooldown was never set it is 0, so input is accepted at once.
            inputEnabledTime = UnityEngine.Time.time + builder.disableInputCooldown;

            // Empty never shows the popup. Simple and Arrowed always show it, and ArrowOnly shows
            // it only when text is non-empty.
            var withText = builder.mode == Mode.Simple || builder.mode == Mode.Arrowed || (builder.mode == Mode.ArrowOnly && !string.IsNullOrEmpty(builder.text));
            if (textPopup != null)
            {
                textPopup.SetActive(withText);
                textPopup.transform.position = builder.popupPosition;
            }
            if (text != null)
                text.text = builder.text;
            if (arrow != null)
            {
                arrow.gameObject.SetActive(builder.mode == Mode.Arrowed || builder.mode == Mode.ArrowOnly);
                arrow.position = builder.arrowPosition;
                arrow.localEulerAngles = new Vector3(0f, 0f, builder.arrowAngle);
            }
            if (hand != null)
            {
                // The hand is hidden when the array is null or empty; only the first position is
                // applied here.
                hand.gameObject.SetActive(builder.handPositions != null && builder.handPositions.Length > 0);
                if (builder.handPositions != null && builder.handPositions.Length > 0)
                    hand.position = builder.handPositions[0];
            }
            if (flashLight != null)
            {
                // The flash light is visible only after SetupFlashLight; otherwise its transform
                // is still set, from default values.
                flashLight.gameObject.SetActive(builder.hasFlashLight);
                flashLight.position = builder.flashLightPosition;
                flashLight.sizeDelta = builder.flashLightSize;
                flashLight.localEulerAngles = new Vector3(0f, 0f, builder.flashLightAngle);
            }
            if (interactionZone != null)
            {
                // Removing before adding keeps exactly one subscription, however many times Show
                // runs on this panel.
                interactionZone.onInteraction -= OnInteraction;
                interactionZone.onInteraction += OnInteraction;
                interactionZone.Setup(builder.zoneMode, builder.zonePosition, builder.zoneSize, builder.zoneTarget);
            }
            // dogAnimation is nullable, so a step that never called SetDogAnimationType leaves the
            // dog untouched.
            if (dogPreview != null && builder.dogAnimation.HasValue)
                dogPreview.ShowGreetingForcibly(builder.dogAnimation.Value);

            // Every step starts with the hint off. The delayed action turns it on only if this
            // builder is still current when the delay ends, so an earlier step's timer cannot
            // light up a later step.
            SetTapToContinueEnabled(false);
            if (builder.tapToContinue)
                DoAfterDelay(builder.tapToContinueDelay, () => { if (current == builder) SetTapToContinueEnabled(true); });
        }

        /// <summary>
        /// Holds one step's settings. Each setter returns the builder for chaining, and nothing
        /// reaches the panel until Show. Unset fields keep their defaults: closeOnClick is true,
        /// the zone is 100 by 100, and everything else is zero, false or null.
        /// </summary>
        public class Builder
        {
            private readonly FarmTutorialPanel panel;

            internal Mode mode;
            internal string text;
            internal Vector2 popupPosition;
            internal bool closeOnClick = true;
            internal bool closeOnInteraction;
            internal bool showAfterWrongClick;
            internal bool unlockRaycastsImmediate;
            internal float disableInputCooldown;
            internal bool tapToContinue;
            internal float tapToContinueDelay;
            internal Vector2 arrowPosition;
            internal float arrowAngle;
            internal ArrowType arrowType;
            internal Vector2[] handPositions;
            internal float handDelay;
            internal bool hasFlashLight;
            internal Vector2 flashLightPosition;
            internal Vector2 flashLightSize;
            internal float flashLightAngle;
            internal FlashLightType flashLightType;
            internal TutorialInteractionZone.Mode zoneMode;
            internal Vector2 zonePosition;
            internal Vector2 zoneSize = new Vector2(100f, 100f);
            internal GameObject zoneTarget;
            internal DogUIPreview.GreetingAnimations? dogAnimation;
            internal Action onClick;
            internal Action onClose;

            internal Builder(FarmTutorialPanel panel)
            {
                this.panel = panel;
            }

            public Builder SetMode(Mode mode) { this.mode = mode; return this; }
            public Builder SetText(string text) { this.text = text; return this; }
            public Builder SetPopupPosition(Vector2 position) { popupPosition = position; return this; }
            public Builder SetCloseOnClick(bool value) { closeOnClick = value; return this; }
            public Builder SetCloseOnInteraction(bool value = true) { closeOnInteraction = value; return this; }
            public Builder SetShowAfterWrongClick(bool value) { showAfterWrongClick = value; return this; }
            public Builder SetUnlockRaycastsImmediate(bool value) { unlockRaycastsImmediate = value; return this; }
            /// <summary>
            /// Calling this with no argument gives a 0.25 s cooldown; if it is never called the
            /// cooldown stays 0.
            /// </summary>
            public Builder SetDisableInputCooldown(float cooldown = 0.25f) { disableInputCooldown = cooldown; return this; }
            /// <summary>
            /// SetTapToContinue() with no arguments enables the hint at once; any delay is counted
            /// from Show.
            /// </summary>
            public Builder SetTapToContinue(bool enabled = true, float delay = 0f) { tapToContinue = enabled; tapToContinueDelay = delay; return this; }
            public Builder SetDogAnimationType(DogUIPreview.GreetingAnimations type) { dogAnimation = type; return this; }
            public Builder SetOnClick(Action action) { onClick = action; return this; }
            public Builder SetOnClose(Action action) { onClose = action; return this; }

            public Builder SetupArrow(Vector2 position, float angle, ArrowType type)
            {
                arrowPosition = position;
                arrowAngle = angle;
                arrowType = type;
                return this;
            }

            /// <summary>
            /// The array reference is stored as given, and Show reads only element 0.
            /// </summary>
            public Builder SetHandAnimation(Vector2[] positions, float delay = 0f)
            {
                handPositions = positions;
                handDelay = delay;
                return this;
            }

            /// <summary>
            /// This is the only setter that makes hasFlashLight true.
            /// </summary>
            public Builder SetupFlashLight(Vector2 position, Vector2 size, float angle = 0f, FlashLightType type = FlashLightType.Default)
            {
                hasFlashLight = true;
                flashLightPosition = position;
                flashLightSize = size;
                flashLightAngle = angle;
                flashLightType = type;
                return this;
            }

            /// <summary>
            /// zoneSize is left unchanged here; use SetInteractionZoneSize for that. Mode None
            /// makes the zone's Setup deactivate it.
            /// </summary>
            public Builder SetupInteractionZone(TutorialInteractionZone.Mode mode, Vector2 position = default(Vector2), GameObject target = null)
            {
                zoneMode = mode;
                zonePosition = position;
                zoneTarget = target;
                return this;
            }

            public Builder SetInteractionZoneSize(Vector2 size) { zoneSize = size; return this; }
            public Builder SetInteractionZoneTarget(GameObject target) { zoneTarget = target; return this; }

            /// <summary>
            /// Uses reflection to copy every instance field (private or internal) from a fresh
            /// builder, so new fields are reset without editing this method. panel comes from a
            /// builder made for the same panel, so it keeps its value.
            /// </summary>
            public Builder Clear()
            {
                var fresh = new Builder(panel);
                foreach (var field in typeof(Builder).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                    field.SetValue(this, field.GetValue(fresh));
                return this;
            }

            /// <summary>
            /// Can be called again to show the same step; doing so restarts its cooldown and its
            /// tap-to-continue timer.
            /// </summary>
            public void Show()
            {
                panel.Show(this);
            }
        }
    }
}
