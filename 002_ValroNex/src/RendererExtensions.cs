/*
 * Checks how much of a RectTransform is on screen by projecting its four world corners through a
 * camera and counting the ones inside the screen rectangle. Fully visible needs all four corners
 * inside, and visible needs at least one.
 */
using UnityEngine;
using Rect = UnityEngine.Rect;


public static class RendererExtensions
{
        private static int CountCornersVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            // The screen rect is in pixels starting at 0,0, the same space WorldToScreenPoint
            // returns.
            var screenRect = new Rect(0f, 0f, Screen.width, Screen.height);
            Vector3[] objectCorners = new Vector3[4];
            rectTransform.GetWorldCorners(objectCorners);

            int visibleCorners = 0;
            for(int i = 0; i < objectCorners.Length; i++)
            {
                var tempScreenSpaceCorner = camera.WorldToScreenPoint(objectCorners[i]);
                if (screenRect.Contains(tempScreenSpaceCorner)) visibleCorners++;
            }
            return visibleCorners;
        }

        public static bool IsFullyVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            return CountCornersVisibleFrom(rectTransform, camera) == 4;
        }

        public static bool IsVisibleFrom(this RectTransform rectTransform, Camera camera)
        {
            return CountCornersVisibleFrom(rectTransform, camera) > 0;
        }
}
