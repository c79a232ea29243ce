/*
 * Named UI show and hide, availability checks, and orientation swaps returning a GameObject.
 */
using UnityEngine;

namespace ValroNex.UI
{
    public interface UiHub
    {
        GameObject Show(string name);
        GameObject SwitchOrientation(GameObject gameObject, ScreenOrientation orientation);
        void Hide(string name);
        bool IsAvailableForShowing(string name);
    }
}
