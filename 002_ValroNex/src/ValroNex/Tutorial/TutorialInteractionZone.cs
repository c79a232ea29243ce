/*
 * Clickable rectangle for tutorial steps. Setup places and sizes it and enables it unless the mode
 * is None. A click forwards to the target and then raises onInteraction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroNex.Tutorial
{
    public class TutorialInteractionZone : MonoBehaviour, IPointerClickHandler
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Click = 1,
            Drag = 2
        }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action onInteraction = delegate { };

        public Mode CurrentMode { get; private set; }
        public GameObject Target { get; private set; }

        public void Setup(Mode mode, Vector2 position, Vector2 size, GameObject target)
        {
            CurrentMode = mode;
            Target = target;
            var rect = GetComponent<RectTransform>();
            if (rect != null)
            {
                rect.position = position;
                rect.sizeDelta = size;
            }
            gameObject.SetActive(mode != Mode.None);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CurrentMode == Mode.None)
                return;
            // A target with a Button has that Button's onClick invoked directly. Any other target
            // receives the pointer click through the event system. onInteraction fires in both
            // cases, and also when there is no target.
            var button = Target != null ? Target.GetComponent<UnityEngine.UI.Button>() : null;
            if (button != null)
                button.onClick.Invoke();
            else if (Target != null)
                ExecuteEvents.Execute(Target, eventData, ExecuteEvents.pointerClickHandler);
            onInteraction();
        }
    }
}
