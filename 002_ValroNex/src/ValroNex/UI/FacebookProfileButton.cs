/*
 * Facebook profile button that reads connect or settings depending on login state and shows the
 * login reward only while logged out. Init injects dependencies, marks the reward as taken for
 * users already logged in, and subscribes updateButtonState to social state changes. OnEnable and
 * OnDisable keep that subscription in step with whether the object is active. A click checks the
 * network, then opens the profile when logged in or starts login otherwise. The window-showing
 * steps are virtual, so subclasses can change how the dialogs open.
 */
using System;
using Discord;
using ValroNex.Social;
using ValroNex.User;
using ValroNex.User.Containers;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    class FacebookProfileButton : BaseMonoBehaviour
    {
        [Dependency]
        protected SocialController socialController;
        [Dependency]
        protected UiManager uiManager;
        [Dependency]
        protected UserSettingsContainer userSettings;
        [Dependency]
        protected UserController userController;

        [Dependency]
        protected Core core;

        [GetComponent(ComponentLocation.Self)]
        protected Button button;
        [GetComponentInChildren(ChildName = "Text")]
        protected Text buttonText;
        [GetComponentInChildren(ChildName = "RewardPanel")]
        protected Transform rewardPanel;
        [GetComponentInChildren(ChildName = "RewardText")]
        protected Text rewardText;

        private bool isSuccessSubscribed;
        private Coroutine checkConnectionCoroutine;

        public event Action OnTakenReward = delegate { };

        public void Init()
        {
            BuildUp();
            CheckAlreadyLoggedIn();

            updateButtonState();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
            socialController.onSocialStateChanged += updateButtonState;

            TrySubscribeSuccess();
        }

        private void OnEnable()
        {
            // OnEnable can run before Init has injected socialController, and the null check skips
            // that case; removing the handler before adding it keeps a single subscription.
            if (socialController != null)
            {
                socialController.onSocialStateChanged -= updateButtonState;
                socialController.onSocialStateChanged += updateButtonState;
                updateButtonState();
            }
            TrySubscribeSuccess();
        }

        /// <summary>
        /// Unsubscribing means a disabled button receives no state updates.
        /// </summary>
        private void OnDisable()
        {
            if (socialController != null)
            {
                socialController.onSocialStateChanged -= updateButtonState;
                TryUnsubscribeSuccess();
            }
        }

        public void updateButtonState()
        {
            var loggedIn = socialController.IsLoggedIn;
            var tag = !loggedIn ? "facebook_button_connect" : "facebook_button_settings";

            buttonText.text = Strings.Get(tag);
            // The reward panel hides once the user is logged in, and the reward text is refreshed
            // on every call so it follows userSettings.
            rewardPanel.gameObject.SetActive(!loggedIn);
            rewardText.text = "+" + userSettings.FBLogginReward;
        }

        private void OnClick()
        {
            var waitingWindow = ShowWaitingWindow();

            // The coroutine runs on core and is stored so that Dispose can stop it.
            checkConnectionCoroutine = core.StartCoroutine(NetworkConnection.CheckNetworkExist((isConnected) =>
            {
                if (isConnected)
                {
                    if (socialController.IsLoggedIn)
                    {
                        uiManager.CloseWindowIfNotNull(waitingWindow);
                        socialController.PresentProfile();
                    }
                    else
                    {
                        uiManager.CloseWindowIfNotNull(waitingWindow);
                        socialController.Login();
                    }
                }
                else
                {
                    uiManager.CloseWindowIfNotNull(waitingWindow);
                    ShowNoInternetWindow();
                }
            }));
        }

        /// <summary>
        /// By default the dialogs open in the current dialog target with default options;
        /// FacebookStartProfileButton overrides both.
        /// </summary>
        protected virtual Window ShowWaitingWindow()
        {
            return uiManager.ShowDialogWindow("WaitingWindow", WindowOptions.Default, TargetDialog.CURRENT);
        }

        protected virtual void ShowNoInternetWindow()
        {
            uiManager.ShowDialogWindow("NoInternetWindow", WindowOptions.Default, TargetDialog.CURRENT);
        }

        private void CheckAlreadyLoggedIn()
        {
            if (socialController.IsLoggedIn)
            {
                userController.IsTakenRewardLoginFB = true;
            }
        }

        private void TrySubscribeSuccess()
        {
            // This only sets the flag, and the null check leaves it unset until socialController
            // has been injected.
            if (!isSuccessSubscribed && socialController != null)
            {
                isSuccessSubscribed = true;
            }
        }

        private void TryUnsubscribeSuccess()
        {
            if (isSuccessSubscribed)
            {
                isSuccessSubscribed = false;
            }
        }

        public void Dispose()
        {
            // If no check was ever started there is nothing to stop.
            if (checkConnectionCoroutine != null)
            {
                core.StopCoroutine(checkConnectionCoroutine);
            }
        }
    }
}
