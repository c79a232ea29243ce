using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroNex.Tests
{
    // A player's tap as the event system delivers it: pointer down, up and click to the object under the
    // pointer (or its nearest parent that handles them), with the hit point of the raycast.
    public static class Tap
    {
        public static void On(GameObject target, Vector2 screenPosition = default(Vector2))
        {
            var hit = new RaycastResult { gameObject = target, worldPosition = target.transform.position, screenPosition = screenPosition };
            var data = new PointerEventData(EventSystem.current) { pointerCurrentRaycast = hit, position = screenPosition };
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
        }

        public static void On(Component root, string path)
        {
            On(root.transform.Find(path).gameObject);
        }

        // A tap at `target`'s place while the event overlay (`EventInterceptionOverlay`) covers the screen: the
        // overlay takes it, with the screen point.
        public static void Through(Component overlay, Transform target)
        {
            On(overlay.transform.Find("Blocker").gameObject, Camera.main.WorldToScreenPoint(target.position));
        }
    }
}
