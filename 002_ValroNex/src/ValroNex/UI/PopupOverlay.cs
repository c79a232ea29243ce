/*
 * Scene overlay that adopts popups as children, resetting their local scale to one and local
 * position to zero, so each popup sits at the overlay's origin at normal size whatever its
 * previous parent was.
 */
using Discord;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    [InjectableSceneObject]
    public class PopupOverlay : MonoBehaviour
    {
        public PopupOverlay() { }

        public void AddPopup(GameObject popup)
        {
            popup.transform.SetParent(transform);
            popup.transform.localScale = Vector3.one;
            popup.transform.localPosition = Vector3.zero;
        }
    }
}
