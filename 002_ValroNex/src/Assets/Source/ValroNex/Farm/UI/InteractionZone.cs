/*
 * Tracks one pointer over a UI zone and turns its movement into progress toward targetValue.
 * Progress is either the screen-space distance moved or the frame time spent moving.
 * OnPointerEnter and OnPointerExit capture and release the pointer, while Update, gated by
 * IsInteractable, reads the stored event data each frame and raises InteractionProgress. On
 * reaching the target, or after more than one unscaled second without movement, it releases the
 * pointer and raises InteractionFinished with whether the target was exceeded. Totals carry over
 * between pointer entries until Reset clears them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using System;

namespace ValroNex.Farm.UI {

	public class InteractionZone : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        /// <summary>
        /// Both callbacks start with an empty delegate so they can be invoked without a null check;
        /// progress values are raw ratios and can exceed 1.
        /// </summary>
        public Action<bool> InteractionFinished = delegate {};
        public Action<float> InteractionProgress = delegate {};

		[SerializeField] private Mode mode;
		[SerializeField] private float targetValue;

        private enum Mode {
            DISTANCE,
            TIME
        }

		public bool IsInteractable { get; set; }

        private PointerEventData currentPointer;
		private float distance;

		private float time;

		private Vector2 lastScreenPos;
        private float lastActionTime;

		#region Pointer handlers

		/// <summary>
		/// Only the first pointer is tracked; another entering while one is held is ignored, and
		/// entering starts the one-second idle clock.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData) {
            if (currentPointer != null) {
                return;
            }
            lastScreenPos = eventData.pointerCurrentRaycast.screenPosition;
            lastActionTime = Time.unscaledTime;
			currentPointer = eventData;
		}

		public void OnPointerExit(PointerEventData eventData) {
            // Clears the tracked pointer whichever pointer left, so progress stops without
            // InteractionFinished being raised.
            currentPointer = null;
		}

		#endregion

		public void Update() {
			if (!IsInteractable) {
				return;
			}

			if (currentPointer != null) {
                float movement = (currentPointer.pointerCurrentRaycast.screenPosition - lastScreenPos).magnitude;
                lastScreenPos = currentPointer.pointerCurrentRaycast.screenPosition;

                switch (mode) {
                    case Mode.DISTANCE:
                        if (movement > 0.0f) {
							// Example with targetValue 300: moves of 120 and then 200 pixels give
							// progress 0.4 and then 1.0667, and since 320 > 300 the zone finishes
							// with true.
							distance += movement;
							lastScreenPos = currentPointer.pointerCurrentRaycast.screenPosition;
							lastActionTime = Time.unscaledTime;

							InteractionProgress.Invoke(distance / targetValue);

							if (distance > targetValue) { 
                                currentPointer = null;
                                NotifyInteractionFinished();
							}
						}

                        if (Time.unscaledTime - lastActionTime > 1.0f) {
                            currentPointer = null;
                            NotifyInteractionFinished();
                        }
                        
                        break;
                    case Mode.TIME:
                        if (movement > 0.0f) {
                            // Time accrues only in frames where the pointer moved, so holding
                            // still pauses progress and, after more than a second, ends the
                            // interaction with false unless the target was already passed.
                            time += Time.deltaTime;
                            lastScreenPos = currentPointer.pointerCurrentRaycast.screenPosition;
                            lastActionTime = Time.unscaledTime;

                            InteractionProgress.Invoke(time / targetValue);

                            if (time > targetValue) { 
                                currentPointer = null;
                                NotifyInteractionFinished();
							}
						}

                        if (Time.unscaledTime - lastActionTime > 1.0f) {
                            currentPointer = null;
                            NotifyInteractionFinished();
                        }
						
                        break;
                }       
			}
		}

        private void NotifyInteractionFinished() {
            switch (mode) {
                case Mode.DISTANCE:
                    InteractionFinished(distance > targetValue);
                    break;
                case Mode.TIME:
                    InteractionFinished(time > targetValue);
                    break;
            }
        }

		public void SetActive(bool value) {
            gameObject.SetActive(value);
		}

		public void Reset() {
			currentPointer = null;

			distance = 0.0f;
			time = 0.0f;
		}
	}
}
