/*
 * Shows the farm's go-to-event button only when two flags are both true: IsActive, meaning an
 * event is running, and visible, which other code controls. Start takes IsActive from
 * EventsController. Show and Hide overwrite it, SetVisible sets the second flag, and each change
 * is applied at once.
 */
using UnityEngine;
using UnityDI;

namespace ValroNex.Events.UI
{
    /// <summary>The farm's button that leads to the running event.</summary>
    public class GoToEventPanelBehaviour : BaseMonoBehaviour, GoToEventPanel
    {
        [Dependency] private EventsController eventsController;

        [SerializeField] private GameObject content;

        /// <summary>
        /// This starts as true, so at first only IsActive decides visibility, until
        /// SetVisible(false) is called.
        /// </summary>
        private bool visible = true;

        public bool IsActive { get; private set; }

        private void Start()
        {
            BuildUp();
            // BuildUp must run before eventsController is read, or that field is still null.
            IsActive = eventsController.HasActiveEvents();
            Apply();
        }

        /// <summary>The panel's button: into the running event.</summary>
        public void GoToEvent()
        {
            eventsController.ShowEventEnterWindow();
        }

        public void Show()
        {
            IsActive = true;
            Apply();
        }

        public void Hide()
        {
            IsActive = false;
            Apply();
        }

        public void SetVisible(bool newVisible)
        {
            visible = newVisible;
            Apply();
        }

        private void Apply()
        {
            if (content != null)
            {
                // If no content is assigned, the flags still change but nothing on screen changes.
                content.SetActive(IsActive && visible);
            }
        }
    }
}
