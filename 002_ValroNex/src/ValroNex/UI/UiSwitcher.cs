/*
 * Toggle that slides a knob along a track. After the base class switches the on and off objects,
 * it recomputes both end positions from the current widths. It then tweens the knob's anchored x,
 * or snaps it with no animation, to the right end when on and the left end when off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class UISwitcher : UIToggle
    {
        [SerializeField] private RectTransform sliderBase;
        [SerializeField] private RectTransform sliderObj;

        [SerializeField] private float animationTime = 0.2f;

        private float leftAnchorX;
        private float rightAnchorX;

        public float AnimationTime
        {
            get { return animationTime; }
            set { animationTime = value; }
        }

        public RectTransform SliderBase
        {
            get { return sliderBase; }
            set { sliderBase = value; }
        }

        public RectTransform SliderObj
        {
            get { return sliderObj; }
            set { sliderObj = value; }
        }

        protected override void UpdateView(bool withAnimation)
        {
            base.UpdateView(withAnimation);

            CalculateAnchors();

            if (withAnimation)
            {
                sliderObj.DOAnchorPosX(IsOn ? rightAnchorX : leftAnchorX, animationTime);
            }
            else
            {
                // Stops any running tween so it cannot move the knob after it has snapped into
                // place.
                sliderObj.DOKill();
                sliderObj.anchoredPosition = new Vector2(IsOn ? rightAnchorX : leftAnchorX, sliderObj.anchoredPosition.y);
            }
        }

        public void CalculateAnchors()
        {
            // Each end is half a knob width in from the track's edge. A track of 120 and a knob of
            // 40 give 20 and 100.
            leftAnchorX = sliderObj.rect.width / 2;
            rightAnchorX = sliderBase.rect.width - sliderObj.rect.width / 2;

        }
    }
}
