/*
 * Avatar picker dialog whose submit button writes a fixed avatar id to UserController. The Avatar
 * setter saves the change at once.
 */
using ValroNex.UI;
using ValroNex.User.Containers;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.User.UI
{
    class AvatarListDialog : WindowBehaviour
    {
        [Dependency]
        protected UserController UserController;

        private Button submitButton;

        protected override void Awake()
        {
            base.Awake();
            // BuildUp runs before the button lookup, so the listener is attached to the child
            // named "SubmitButton".
            BuildUp();

            this.submitButton = this.GetComponentInChildren<Button>("SubmitButton");

            this.submitButton.onClick.AddListener(() => {
                this.submitAvatar("Avatar/avatar1");
            });
        }

        void submitAvatar (string newAvatar)
        {
            UserController.Avatar = newAvatar;
        }        

    }
}
