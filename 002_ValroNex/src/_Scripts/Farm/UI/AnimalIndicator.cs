/*
 * Runs the floating indicator above an animal. It can show a big wish bubble with an icon, a
 * bubble with an icon and text, a small bubble, a heart, an attention sprite, or nothing. The
 * private state records which view is showing, and the show methods use it to choose animator
 * states and to skip replaying intro animations. Each show method switches the child objects and
 * fades the canvas group in over one second. Hide fades out and marks the state Hidden only when
 * the fade ends. Activate must run first: it builds up the component and stores the starting scale
 * and camera zoom, which Update then uses to scale the indicator with the zoom.
 */
namespace ValroNex.Farm.UI
{
    using System;
    using DG.Tweening;
    using Discord;
    using ValroNex.Farm.Camera;
    using ValroNex.Farm.MapObjects.Animals;
    using ValroNex.UI;
    using ValroNex.Wishes;
    using UnityDI;
    using UnityEngine;
    using UnityEngine.UI;

    public class AnimalIndicator : BaseMonoBehaviour, WishIndicator, StateReporter.IStateExitHandler
    {
        /// <summary>
        /// Starts as Hidden. The heart and the attention sprite share Showing_AttentionSprite, so
        /// the active child is what tells them apart.
        /// </summary>
        private AnimalIndicator.State state = AnimalIndicator.State.Hidden;
        [SerializeField]
        private GameObject simpleWish;
        [SerializeField]
        private GameObject progressWish;
        [SerializeField]
        private GameObject attentionSprite;
        [SerializeField]
        private GameObject heartSprite;
        [SerializeField]
        private GameObject imageBack;
        [SerializeField]
        private Image wishIconSimple;
        [SerializeField]
        private Image progressIcon;
        [SerializeField]
        private Text progressText;
        [SerializeField]
        private AnimalSelectionIndicator selectionIndicator;
        [SerializeField]
        private CanvasGroup rootObjCanvasGroup;
        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;
        [GetComponent(ComponentLocation.Self)]
        protected Animator animator;
        [Dependency]
        protected Reference<CameraController> cameraController;
        /// <summary>
        /// startScale and startZoom are captured once, in the first Activate, and form the baseline
        /// for zoom scaling in Update.
        /// </summary>
        private Vector3 startScale;
        private float startZoom;
        private int blendStateHash;
        private bool activated;
        /// <summary>
        /// Handle of the pending shrink to the small bubble, so later calls can cancel it.
        /// </summary>
        private Coroutine indicatorResizeDelay;

        private enum State
        {
            Showing_Bubble_Big,
            Showing_Bubble_Small,
            Showing_AttentionSprite,
            Hidden
        }

        private AnimalView Animal { get; set; }

        public Vector3 Position
        {
            get
            {
                return this.wishIconSimple.transform.position;
            }
        }

        public AnimalSelectionIndicator SelectionIndicator
        {
            get
            {
                return this.selectionIndicator;
            }
        }

        public void Activate(AnimalView animal, float lift, Vector3 attentionIndicatorSlot)
        {
            // Only the first call does the setup, including storing the animal. Later calls keep
            // that animal and only reposition the indicator.
            if (!this.activated)
            {
                this.BuildUp();
                this.blendStateHash = Animator.StringToHash("BlendState");
                this.startScale = this.transform.localScale;
                this.startZoom = this.cameraController.Value.ZoomFactor;
                this.Animal = animal;
                this.canvasGroup.alpha = 0;
                this.activated = true;
            }

            this.transform.localPosition = new Vector3(0, lift, 0);
            // When the animal is zoomed, the attention sprite sits 2.5 units above the slot
            // instead of 0.5.
            Vector3 attentionYOffset = this.Animal.Zoomed ? new Vector3(0, 2.5f, 0) : new Vector3(0, 0.5f, 0);
            this.attentionSprite.GetComponentInChildren<Image>().transform.position = attentionIndicatorSlot + attentionYOffset;
            this.SetWishState();
        }

        private void SetWishState()
        {
        }

        public void UpdateView()
        {
            this.SetWishState();
        }

        private void Update()
        {
            if (this.Animal != null && this.Animal.Zoomed)
            {
                return;
            }

            // The zero check guards the division. The scale follows the zoom ratio: with a start
            // zoom of 2 and a current zoom of 3, the scale is startScale × 1.5.
            if (this.cameraController != null && this.cameraController.Value != null && this.startZoom != 0)
            {
                this.transform.localScale = this.startScale * (this.cameraController.Value.ZoomFactor / this.startZoom);
            }
        }

        public void ShowIconOnly(Sprite wish, Action OnComplete)
        {
            // When the big bubble is already showing, only the icon is swapped, and the fade and
            // intro animation are not replayed.
            if (this.state != State.Showing_Bubble_Big)
            {
                this.canvasGroup.DOKill();
                this.canvasGroup.DOFade(1, 1f);
                this.animator.ResetTrigger("Hide");
                this.animator.Play("AnimalIndicatorStart");
            }

            this.imageBack.SetActive(true);
            this.progressWish.SetActive(false);
            this.simpleWish.SetActive(true);
            this.attentionSprite.SetActive(false);
            this.heartSprite.SetActive(false);

            this.wishIconSimple.sprite = wish;
            this.state = State.Showing_Bubble_Big;
        }

        public void ShowRewardEffect()
        {
            // The reward animation plays only from the BlendState state. Otherwise the call does
            // nothing.
            if (this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash == this.blendStateHash)
            {
                this.animator.Play("AnimalIndicatorGetReward");
            }
        }

        public void ShowIconWithText(Sprite wish, string text, bool resizeAfter, Action OnComplete)
        {
            if (this.state != State.Showing_Bubble_Big)
            {
                this.animator.ResetTrigger("Hide");
                this.animator.Play("AnimalIndicatorStart");
            }

            this.imageBack.SetActive(true);
            this.progressWish.SetActive(true);
            this.simpleWish.SetActive(false);
            this.attentionSprite.SetActive(false);
            this.heartSprite.SetActive(false);

            this.progressIcon.sprite = wish;
            this.progressText.enabled = true;
            this.progressText.text = text;

            this.canvasGroup.DOKill();
            this.canvasGroup.DOFade(1, 1f);

            // The callback runs at once, before the fade-in finishes.
            if (OnComplete != null)
            {
                OnComplete();
            }

            this.state = State.Showing_Bubble_Big;

            // A pending shrink from an earlier call is cancelled, so an old timer cannot shrink
            // this new bubble.
            if (this.indicatorResizeDelay != null)
            {
                this.StopCoroutine(this.indicatorResizeDelay);
            }

            this.indicatorResizeDelay = null;

            if (resizeAfter)
            {
                // After 3 seconds the bubble turns into the small form with the same sprite and
                // text.
                this.indicatorResizeDelay = this.DoAfterDelay(3.0f, () => this.ShowIconSmall(wish, () => { }, text));
            }
        }

        public void ShowIconSmall(Sprite wish, Action OnComplete = null, string text = "")
        {
            // Clears the handle because this method may itself be the delayed call. It does not
            // stop a running coroutine.
            this.indicatorResizeDelay = null;

            // Shrinking from the big bubble uses the transition animation. From any other state
            // the small bubble animates in from scratch.
            if (this.state == State.Showing_Bubble_Big)
            {
                this.animator.ResetTrigger("Hide");
                this.animator.Play("AnimalIndicatorToSmall");
            }
            else
            {
                this.animator.ResetTrigger("Hide");
                this.animator.Play("AnimalIndicatorSmallStart");
            }

            this.imageBack.SetActive(true);
            this.progressWish.SetActive(true);
            this.simpleWish.SetActive(false);
            this.attentionSprite.SetActive(false);
            this.heartSprite.SetActive(false);

            // An empty text hides the label, and the small bubble then shows only the icon.
            if (text != string.Empty)
            {
                this.progressText.enabled = true;
                this.progressText.text = text;
            }
            else
            {
                this.progressText.enabled = false;
            }

            this.progressIcon.sprite = wish;

            this.canvasGroup.DOKill();
            this.canvasGroup.DOFade(1, 1f);

            if (OnComplete != null)
            {
                OnComplete();
            }

            this.state = AnimalIndicator.State.Showing_Bubble_Small;
        }

        public void ShowHeartSprite()
        {
            // If the heart or the attention sprite is already showing, nothing visible changes and
            // only the state is set.
            if (this.state != State.Showing_AttentionSprite)
            {
                this.animator.ResetTrigger("Hide");
                this.animator.Play("PointReadyStart");
                this.imageBack.SetActive(false);
                this.progressWish.SetActive(false);
                this.simpleWish.SetActive(false);
                this.heartSprite.SetActive(true);
                this.attentionSprite.SetActive(false);

                this.canvasGroup.DOKill();
                this.canvasGroup.DOFade(1, 1f);
            }

            this.state = State.Showing_AttentionSprite;
        }

        public void ShowAttentionSprite()
        {
            // Returns with no change at all while the animal is zoomed.
            if (this.Animal.Zoomed)
            {
                return;
            }

            // Checking heartSprite tells the two views of the shared state apart, so the attention
            // sprite replaces a showing heart.
            if (this.state != State.Showing_AttentionSprite || this.heartSprite.activeSelf)
            {
                this.animator.ResetTrigger("Hide");
                this.animator.Play("PointReadyStart");
                this.imageBack.SetActive(false);
                this.progressWish.SetActive(false);
                this.simpleWish.SetActive(false);
                this.heartSprite.SetActive(false);
                this.attentionSprite.SetActive(true);

                this.canvasGroup.DOKill();
                this.canvasGroup.DOFade(1, 1f);
            }

            this.state = State.Showing_AttentionSprite;
        }

        public void Hide()
        {
            if (this.indicatorResizeDelay != null)
            {
                this.StopCoroutine(this.indicatorResizeDelay);
                this.indicatorResizeDelay = null;
            }

            // The Hide trigger is skipped while the animator is in BlendState. The fade below runs
            // either way.
            if (this.animator.GetCurrentAnimatorStateInfo(0).shortNameHash != blendStateHash)
            {
                this.animator.SetTrigger("Hide");
            }

            this.canvasGroup.DOKill();
            // The state becomes Hidden only after the one-second fade completes. Until then the
            // show methods still see the previous state.
            this.canvasGroup.DOFade(0, 1f).OnComplete(
                () =>
                {
                    this.progressWish.SetActive(false);
                    this.simpleWish.SetActive(false);

                    this.state = AnimalIndicator.State.Hidden;
                });
        }

        public void OnStateExited(int nameHash)
        {
            // Every reported state exit returns the animator to the static state, whatever the
            // hash.
            this.animator.Play("AnimalIndicatorStatic");
        }

        public void ChangeVisible(bool value)
        {
            // Unity's bool check skips a missing or destroyed group. The alpha change is immediate
            // and leaves the animated canvas group as it is.
            if (this.rootObjCanvasGroup)
            {
                this.rootObjCanvasGroup.alpha = value ? 1 : 0;
            }
        }
    }
}
