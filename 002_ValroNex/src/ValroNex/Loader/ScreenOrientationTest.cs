/*
 * A panel with an injected SceneLoader and a popup counter text found by child name.
 * LoadStartScene sends the player to the start scene. BuildFrom copies the panel's state from
 * another object that has the same component.
 */
using Discord;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.SceneLoading;

namespace ValroNex.Loader
{
    public class ScreenOrientationTest : PanelBehaviour
    {
        public int PopupCounter { get; private set; }

        [Dependency]
        protected SceneLoader sceneLoader;

        [GetComponentInChildren(ChildName = "PopupCounter")]
        protected Text popupCounter;
        
        public void ShowAlert()
        {
        }

        public void ShowConfirm()
        {
        }

        public void ShowPopup()
        {
        }

        public void LoadStartScene()
        {
            sceneLoader.LoadStart();
        }

        public override void BuildFrom(GameObject other)
        {
            base.BuildFrom(other);

            var otherPopup = other.GetComponent<ScreenOrientationTest>();

            // Both the counter value and its label are copied, so the rebuilt panel shows the same
            // count; other must have this component, or this line throws.
            PopupCounter = otherPopup.PopupCounter;
            popupCounter.text = otherPopup.popupCounter.text;
        }
    }
}
