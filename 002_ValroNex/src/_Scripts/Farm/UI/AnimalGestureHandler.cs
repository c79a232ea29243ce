/*
 * Turns pointer down and up events on this object into gesture events. OnPointerDown records the
 * start time in unscaled time, the start screen position and the live pointer data. While that
 * data is held, Update measures horizontal travel in DP, raises OnDragStarted once travel passes
 * 15, and raises OnDrag with the signed offset on later frames. OnPointerUp sorts the whole
 * gesture into a swipe or a tap by distance and duration, drops the pointer data and ends any
 * drag. Every event starts with an empty delegate, so it can be raised without a null check.
 */
namespace ValroNex.Farm.UI
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class AnimalGestureHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private float dragStartTime;
        private Vector2 startScreenPos;
        private PointerEventData pointerData;
        private bool dragStarted;

        public event Action OnLeftSwipe = () => { };

        public event Action OnRightSwipe = () => { };

        public event Action OnTap = () => { };

        public event Action OnDragStarted = () => { };

        public event Action<float> OnDrag = (float f) => { };

        public event Action OnDragEnded = () => { };

        public void SetActive(bool value)
        {
            // Pointer events reach this object through its 3D collider, so turning the collider
            // off stops new gestures.
            this.GetComponent<Collider>().enabled = value;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // The delta is start minus end, so a positive x means the finger moved left.
            var delta = startScreenPos - eventData.position;
            var dxDP = CameraUtils.PXToDP(delta.x);
            var dyDP = CameraUtils.PXToDP(delta.y);
            var timeScreen = Time.unscaledTime - dragStartTime;

            // A swipe needs under 25 DP of vertical travel, over 50 DP of horizontal travel and
            // under 2 seconds. For example, moving 100 DP to the left in 0.5 s gives dxDP = 100,
            // which is a left swipe.
            if (Mathf.Abs(dyDP) < 25 && Mathf.Abs(dxDP) > 50 && timeScreen < 2)
            {
                if (dxDP > 0)
                {
                    this.OnLeftSwipe();
                }
                else
                {
                    this.OnRightSwipe();
                }
            }

            // A tap needs under 5 DP on both axes and under 0.1 s. Its limits cannot overlap the
            // swipe's 50 DP minimum, so at most one of the two fires.
            if (Mathf.Abs(dxDP) < 5 && Mathf.Abs(dyDP) < 5 && timeScreen < 0.1f)
            {
                this.OnTap();
            }

            // Clearing the pointer data stops Update from tracking the drag.
            this.pointerData = null;

            if (this.dragStarted)
            {
                this.OnDragEnded();
                this.dragStarted = false;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            this.dragStartTime = Time.unscaledTime;
            // The start point comes from the raycast's screen position, while the end point in
            // OnPointerUp comes from eventData.position.
            this.startScreenPos = eventData.pointerCurrentRaycast.screenPosition;
            this.pointerData = eventData;
            this.dragStarted = false;
        }

        public void Update()
        {
            if (this.pointerData != null)
            {
                float dx;
                // The sign here is the reverse of OnPointerUp's delta: a positive dx means
                // movement to the right.
                dx = this.pointerData.position.x - this.startScreenPos.x;
                dx = CameraUtils.PXToDP(dx);
                // The frame that crosses 15 DP raises only OnDragStarted, and OnDrag begins on the
                // next frame. Once started, the drag keeps reporting even if dx falls back below
                // 15.
                if (!this.dragStarted && Mathf.Abs(dx) > 15)
                {
                    this.dragStarted = true;
                    this.OnDragStarted();
                }
                else if (this.dragStarted)
                {
                    this.OnDrag(dx);
                }
            }
        }

        public GameObject FindHandler(List<RaycastResult> raycastResults, Type type)
        {
            // Skips the first two raycast results and returns the first later object that has a
            // component of the given type. Returns null if there are fewer than three results or
            // if no later result matches.
            if (raycastResults.Count > 2)
            {
                for (int i = 2; i < raycastResults.Count; i++)
                {
                    var gameObject = raycastResults[i].gameObject;
                    {
                        object handler = gameObject.GetComponent(type);
                        if (handler != null)
                        {
                            return gameObject;
                        }
                    }
                }
            }

            return null;
        }
    }
}
