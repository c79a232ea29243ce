/*
 * Fades the element's CanvasGroup fully in (alpha 1) or fully out (alpha 0), either at once or as
 * a DOTween fade lasting duration seconds.
 */
using DG.Tweening;
using UnityEngine;
using ValroNex.UI;

namespace ValroNex.Farm.UI
{
    // A HUD element (shop, match-3, refarm buttons) that FarmPanel shows and hides through its CanvasGroup.
    [RequireComponent(typeof(CanvasGroup))]
    public class UiElementView : MonoBehaviour, UiElement
    {
        [SerializeField] private float duration = 0.3f;

        public void Show(bool instantly = false)
        {
            Fade(1f, instantly);
        }

        public void Hide(bool instantly = false)
        {
            Fade(0f, instantly);
        }

        private void Fade(float alpha, bool instantly)
        {
            var group = GetComponent<CanvasGroup>();
            // Input is turned on as soon as a fade-in starts and off as soon as a fade-out starts,
            // so an element that is fading out cannot be clicked.
            group.interactable = group.blocksRaycasts = alpha > 0f;
            // Any running fade is stopped first, so a quick Show after a Hide is not overwritten
            // by the older tween still running.
            group.DOKill();
            if (instantly)
                group.alpha = alpha;
            else
                group.DOFade(alpha, duration);
        }
    }
}
