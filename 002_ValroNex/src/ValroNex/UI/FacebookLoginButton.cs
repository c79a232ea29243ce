/*
 * Facebook login button with a reward badge, shown from level 5 to users who are not logged in.
 * Init injects dependencies, marks the login reward as taken when the user is already logged in,
 * sets the first state and wires the click. Once subscribed, updateButtonState runs again on every
 * social state change. A click checks the network first, then either starts the social login or
 * shows a no-internet window.
 */
using Discord;
using ValroNex.Social;
using ValroNex.Saga;
using ValroNex.User;
using ValroNex.User.Containers;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class FacebookLoginButton : BaseMonoBehaviour
    {
        [Dependency]
        protected SocialController socialController;
        [Dependency]
        protected SagaModificator saga;
        [Dependency]
        protected UiManager uiManager;
        [Dependency]
        private Reference<EventInterceptionOverlay> eventInterceptionOverlay;
        [Dependency]
        protected UserSettingsContainer userSettings;
        [Dependency]
        protected UserController userController;

        [Dependency]
        protected Core core;

        [GetComponent(ComponentLocation.Self)]
        protected Button button;
        [GetComponentInChildren(ChildName = "RewardPanel")]
        protected Transform rewardPanel;
        [GetComponentInChildren(ChildName = "RewardText")]
        protected Text rewardText;
        [GetComponentInChildren(ChildName = "ProfileFBBack")]
        protected Image background;

        private bool isClicked;
        private bool callBackInitialized = false;

        public void Init()
        {
            BuildUp();
            CheckAlreadyLoggedIn();

            // This must follow CheckAlreadyLoggedIn, because the graphics depend on the reward
            // flag that call may set.
            updateButtonState();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        private void SetActive(bool active)
        {
            SubscribeFirstLogin(active);
            // The graphics and the button stay off when the reward has already been taken, even if
            // the button would otherwise be active.
            EnableGraphics(active && !userController.IsTakenRewardLoginFB);
            ApplyLoginPrice();

            // callBackInitialized stops the social state handler from being added twice.
            if (active && !callBackInitialized)
                SubscribeSocialState(true);
        }

        public void OnDestroy()
        {
            SubscribeFirstLogin(false);
            SubscribeSocialState(false);
        }

        public void ActivateFirtsLogin(bool active)
        {
            // After a click, the first-login subscription is left unchanged.
            if (!isClicked)
            {
                SubscribeFirstLogin(active);
            }
        }

        private void SubscribeSocialState(bool active)
        {
            if (active)
                socialController.onSocialStateChanged += updateButtonState;
            else
                socialController.onSocialStateChanged -= updateButtonState;
            
            callBackInitialized = active;
        }

        private void SubscribeFirstLogin(bool active)
        {            
        }

        public void updateButtonState()
        {
            // For example, ProceedLevel 4 gives false, ProceedLevel 5 while logged out gives true,
            // and any level while logged in gives false.
            bool active = saga.ProceedLevel >= 5 && !socialController.IsLoggedIn;
            SetActive(active);
        }

        private void OnClick()
        {
            isClicked = true;

            var waitingWindow = uiManager.ShowDialogWindow("WaitingWindow", WindowOptions.Default, TargetDialog.CURRENT);

            // The check runs on core, so it keeps going even if this button's object is
            // deactivated meanwhile; both outcomes close the waiting window first.
            core.StartCoroutine(NetworkConnection.CheckNetworkExist((isConnected) =>
            {
                if (isConnected)
                {
                    uiManager.CloseWindowIfNotNull(waitingWindow);
                    socialController.Login();
                }
                else
                {
                    uiManager.CloseWindowIfNotNull(waitingWindow);
                    uiManager.ShowDialogWindow("NoInternetWindow", WindowOptions.Default, TargetDialog.CURRENT);
                }
            }));
        }

        private void CheckAlreadyLoggedIn()
        {
            if (socialController.IsLoggedIn)
            {
                userController.IsTakenRewardLoginFB = true;
            }
        }

        private void EnableGraphics(bool newEnable)
        {
            // Disabling the Button component stops clicks while the object itself stays active.
            button.enabled = newEnable;
            rewardPanel.gameObject.SetActive(newEnable);
            rewardText.gameObject.SetActive(newEnable);
            background.gameObject.SetActive(newEnable);
        }

        private void ApplyLoginPrice()
        {
            rewardText.text = string.Format("+{0}", userSettings.FBLogginReward);
        }
    }
}
