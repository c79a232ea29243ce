/*
 * Lets a shop list element share one pointer drag between its scroll view and map placement. Until
 * the pointer passes above the exit line's screen height, drags go to the ScrollRect. On an
 * unlocked element, crossing that line once fires OnDragStarted and stops passing further drag
 * movement to the ScrollRect. The end of the drag always reaches the ScrollRect, and OnDragEnded
 * fires only if placement had begun.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Color = UnityEngine.Color;

namespace ValroNex.Farm.UI
{
    public class ShopListElement : BaseMonoBehaviour, IPointerClickHandler
    {
        public Color colorUnlockText;
        public Color colorUnlockOutline;
        public Color colorLockText;
        public Color colorLockOutline;
        [SerializeField]
        Material materialGray;

        public System.Action<PointerEventData> OnDragStarted = _ => { };
        public System.Action OnDragEnded = () => { };
        public System.Action OnClick = () => { };

        /// <summary>
        /// True once this drag has been taken over for placement; it is reset at the start and end
        /// of each drag.
        /// </summary>
        bool reportDragToScrollRect;
        public ScrollRect ScrollRect { get; private set; }
        public bool Locked { get; private set; }

        Vector3 exitPoint;

        public void Init(bool locked, bool highlight, ScrollRect scrollRect)
        {
            Locked = locked;
            ScrollRect = scrollRect;
            SetHighlightEnabled(highlight);
        }

        /// <summary>
        /// The exit height is read at the start of each drag, so it follows the current camera.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            exitPoint = ShopPlaceLine.Instance.GetExitPoint();
            reportDragToScrollRect = false;
            ScrollRect.OnBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!reportDragToScrollRect)
            {
                // Compares only screen y, so any point above the line counts; locked elements
                // never switch to placement.
                if (eventData.position.y > exitPoint.y && !Locked)
                {
                    reportDragToScrollRect = true;
                    OnDragStarted(eventData);
                }
            }
            if (reportDragToScrollRect)
                return;
            ScrollRect.OnDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (reportDragToScrollRect)
            {
                OnDragEnded();
            }
            reportDragToScrollRect = false;
            // Forwarded even after a takeover so the ScrollRect can finish its own drag.
            ScrollRect.OnEndDrag(eventData);
        }

        /// <summary>
        /// Earlier tweens on the transform are killed first, so repeated calls do not stack pulses.
        /// Highlighting loops the scale to 0.95 and back without end.
        /// </summary>
        public void SetHighlightEnabled(bool isHighlighted)
        {
            transform.DOKill();
            if (isHighlighted)
            {
                transform.DOScale(0.95f, .3f)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetEase(Ease.Flash);
            }
        }

        /// <summary>
        /// Clicks on locked elements are ignored.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!Locked)
                OnClick();
        }

        public Material GetGrayMaterial()
        {
            return materialGray;
        }
    }
}
