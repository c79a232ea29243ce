/*
 * Drives a level-progress widget: a canvas group fades it in and out, a vertical fill image shows
 * progress, and a particle effect follows the fill edge. Progress is set either instantly or by a
 * two-second tween, and the effect is repositioned on each tween step. Interaction start and
 * finish start and stop the fill particles. Completion replays the level-gained burst, reveals the
 * level indicator and plays the full-level animation, and Show hides that indicator again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Discord;

namespace ValroNex
{
    public class AnimalLevelProgressIndicator : BaseMonoBehaviour
    {
        [SerializeField]
        private LevelIndicator levelIndicatorPrefab;
        [SerializeField]
        private Image progressImage;

        [Header("Particles")]
        [SerializeField]
        private ParticleSystem fillEffect;
        [SerializeField]
        private ParticleSystem levelGainedEffect;

        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;
        [GetComponent(ComponentLocation.Self)]
        protected Animator animator;

        private void Awake()
        {
            this.BuildUp();
        }

        public void Show()
        {
            this.levelIndicatorPrefab.SetActive(false);
            this.canvasGroup.DOFade(1, 0.2f);
        }

        public void Hide()
        {
            this.canvasGroup.DOFade(0, 0.2f);
        }

        public void UpdateInteractionProgress(float interactionProgress, bool instantly = true)
        {
            if (instantly)
            {
                this.progressImage.fillAmount = interactionProgress;
            }
            else
            {
                // The tween runs for 2 seconds, and OnUpdate moves the particles each step so they
                // stay on the moving fill edge.
                this.progressImage.DOFillAmount(interactionProgress, 2f).OnUpdate(this.UpdateFillEffectPosition);
            }

            // Runs right away in both branches. In the tween branch fillAmount has not changed
            // yet, so the effect starts at the old fill level.
            this.UpdateFillEffectPosition();
        }

        private void UpdateFillEffectPosition()
        {
            RectTransform rt = this.progressImage.GetComponent<RectTransform>();
            // Local y is measured from the rect's vertical center, so fill 0 maps to -height/2 and
            // fill 1 maps to +height/2. With a height of 200 and a fill of 0.25, y is 50 - 100 =
            // -50. x stays at the center.
            var position = rt.TransformPoint(new Vector2(0.0f, rt.rect.height * this.progressImage.fillAmount - rt.rect.height/2));
            this.fillEffect.transform.position = position;
        }

        public void OnInteractionStarted()
        {
            this.fillEffect.Play();
        }

        public void OnInteractionFinished()
        {
            this.fillEffect.Stop();
        }

        public void OnInteractionCompleted()
        {
            // Stop and Clear before Play restart the burst from nothing, even if an earlier burst
            // is still playing.
            this.levelGainedEffect.Stop();
            this.levelGainedEffect.Clear();
            this.levelGainedEffect.Play();

            this.levelIndicatorPrefab.SetActive(true);
            this.animator.Play("LevelIndicatorFull");
        }
    }
}
