/*
 * Child helpers for Transform: a snapshot array of the direct children, and destroying all of
 * them.
 */
using UnityEngine;

namespace ValroNex.Extensions
{
    public static class TransformExtension
    {
        public static Transform[] GetChildren(this Transform transform)
        {
            var children = new Transform[transform.childCount];
            for (int i = 0; i < children.Length; i++)
                children[i] = transform.GetChild(i);
            
            return children;
        }

        public static void DestroyChildren(this Transform transform)
        {
            // Iterates the snapshot array rather than the transform, so destroying children does
            // not change the sequence being walked. Each child is deactivated first so it is
            // hidden at once.
            foreach (var child in transform.GetChildren())
            {
                var childObject = child.gameObject;
                childObject.SetActive(false);
                BaseMonoBehaviour.Destroy(childObject);
            }
        }
    }
}
