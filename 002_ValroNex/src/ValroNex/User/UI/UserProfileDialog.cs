/*
 * Profile dialog showing the player's name and avatar. Awake looks up its child widgets by name,
 * and clicking the avatar opens AvatarListDialog over the current dialog. Initialize takes the
 * content as UserProfileData, the kind UserController.CreateUserProfileData builds, and copies it
 * into the widgets.
 */
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.User.UI
{
    class UserProfileDialog : WindowBehaviour
    {
        [Dependency]
        protected UiManager uiManager;

        private InputField userNameField;
        private Button submitButton;
        private Image avatarImage;
        private Button avatarButton;

        private UserProfileData data;

        protected override void Awake()
        {
            base.Awake();
            BuildUp();

            userNameField = this.GetComponentInChildren<InputField>("UserName");
            submitButton = this.GetComponentInChildren<Button>("SubmitButton");
            avatarImage = this.GetComponentInChildren<Image>("AvatarImage");
            // The Image and the Button are both looked up under the child name "AvatarImage", so
            // one child must carry both components.
            avatarButton = this.GetComponentInChildren<Button>("AvatarImage");

            avatarButton.onClick.AddListener(() =>
            {
                ShowAvatarList();
            });
        }

        void ShowAvatarList()
        {
            uiManager.ShowDialogWindow("AvatarListDialog",WindowOptions.Default ,TargetDialog.CURRENT);
        }

        /// <summary>
        /// Content of any other type leaves data null, and Refresh then throws.
        /// </summary>
        public override void Initialize(object content)
        {
            data = content as UserProfileData;
            Refresh();
        }

        void Refresh()
        {
            avatarImage.sprite = data.avatar;
            userNameField.text = data.name;
        }

    }
}
