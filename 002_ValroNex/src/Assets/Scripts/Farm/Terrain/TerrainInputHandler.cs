/*
 * Turns pointer input over the farm ground into events for a camera and a tap handler. In Normal
 * mode, Update turns two touches or the scroll wheel into zoom factors, and drags become camera
 * start, move, finish and drift events. Taps are reported only while no drag is running. Other
 * modes turn off zoom and starting a drag, while the PointerDown event fires whatever the mode.
 */
using System;
using Discord;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroNex.Farm.Terrain
{
    /// <summary>
    /// Pointer input over the farm ground: a tap reports the point, a drag moves the camera, the
    /// scroll wheel or two pointers zoom it.
    /// </summary>
    [InjectableSceneObject]
    public class TerrainInputHandler : BaseMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum InputMode
        {
            Normal,
            Animal,
            Building
        }

        public enum ExtraInputMode
        {
            None,
            Photography
        }

        public InputMode Mode { get; set; }
        public ExtraInputMode ExtraMode { get; set; }

        public event Action<PointerEventData> PointerDown = delegate { };
        public event Action<Vector3> OnCameraDragStarted = delegate { };
        public event Action<Vector3> OnCameraDrag = delegate { };
        public event Action<Vector3> OnCameraDragFinished = delegate { };
        public event Action OnZoomStarted = delegate { };
        public event Action<float> OnZoom = delegate { };
        public event Action OnZoomFinished = delegate { };
        public event Action<Vector3> SetCameraDrift = delegate { };

        /// <summary>A tap on the ground at the world point.</summary>
        public event Action<Vector3> TerrainClicked = delegate { };

        private bool dragging;
        /// <summary>
        /// Finger distance when the pinch began; zero means no pinch is running.
        /// </summary>
        private float pinchStartDistance;

        /// <summary>Zoom from the scroll wheel or two pointers on the ground.</summary>
        private void Update()
        {
            // Zoom runs only in Normal mode.
            if (Mode != InputMode.Normal)
            {
                return;
            }
            if (Input.touchCount == 2)
            {
                var distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                if (pinchStartDistance <= 0f)
                {
                    pinchStartDistance = distance;
                    OnZoomStarted();
                }
                // The factor is the ratio to the starting distance: fingers starting 200 pixels
                // apart and now 300 apart give 1.5.
                OnZoom(distance / pinchStartDistance);
                return;
            }
            // Once the touch count is no longer two, the running pinch ends and its finish event
            // is raised once.
            if (pinchStartDistance > 0f)
            {
                pinchStartDistance = 0f;
                OnZoomFinished();
            }
            var scroll = Input.mouseScrollDelta.y;
            if (scroll != 0f)
            {
                OnZoomStarted();
                // Each wheel step makes a complete start, zoom and finish cycle; a scroll of 1
                // gives 1.1 and -1 gives 0.9.
                OnZoom(1f + scroll * 0.1f);
                OnZoomFinished();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (enabled)
            {
                PointerDown(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData, Vector3 point)
        {
            // Taps that arrive during a drag are ignored, so a drag does not also count as a tap.
            if (enabled && !dragging)
            {
                TerrainClicked(point);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // A drag that begins outside Normal mode never sets the flag, so its later drag events
            // move nothing.
            if (!enabled || Mode != InputMode.Normal)
            {
                return;
            }
            dragging = true;
            OnCameraDragStarted(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (dragging)
            {
                OnCameraDrag(eventData.position);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!dragging)
            {
                return;
            }
            dragging = false;
            OnCameraDragFinished(eventData.position);
            // The pointer's last frame delta is passed on as the camera drift.
            SetCameraDrift(eventData.delta);
        }
    }
}
