/*
 * Connects the RaveSocial login service to the game. When the core starts, it initializes
 * RaveSocial and then registers LoginStatusCallback, which sends logged-in, logged-out and error
 * statuses to their handlers. If the Rave id differs from the stored access token, the login goes
 * through Discord.User.TryReplaceLocalUserId, and its replaceSuccessfully event leads back to
 * LoginComplete; when the ids match, LoginComplete is called directly. LoginComplete grants a
 * one-time diamond reward through UserController, and logout saves cloud storage before restarting
 * the game.
 */
using Discord;
using ValroNex.App;
using ValroNex.Common;
using ValroNex.Common.Lorvoza;
using ValroNex.Extensions;
using ValroNex.User.Containers;
using ValroNex.Saga;
using ValroNex.UI;
using ValroNex.User;
using Opencoding.CommandHandlerSystem;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

namespace ValroNex.Social
{
    [InjectableObject]
    public class SocialController : IDependent
    {
        [Dependency] private SagaInfo sagaInfo;
        [Dependency] private Core core;
        [Dependency] private ValroNex.App.Config config;
        [Dependency] private Discord.User user;
        [Dependency] private Kontagent kontagent;
        [Dependency] private CloudStorage storage;
        [Dependency] private LoginInfo loginInfo;
        [Dependency] private LorvozaGeneral lorvoza;
        [Dependency] private UserSettingsContainer userSettings;
        [Dependency] private UserController userController;
        [Dependency] private UiManager uiManager;

        public event Action onSocialStateChanged;
        public event Action onLoginCompleteSuccessfully;

        /// <summary>
        /// Starts as an empty delegate (set in the constructor), so LoginComplete can call it
        /// without a null check.
        /// </summary>
        public event Action onFirstLogin;

        public enum ShareEvent
        {
            LevelComplete,
            HardLevelComplete,
            LevelUp,
        }
        
        /// <summary>
        /// Maps each ShareEvent to the page name appended to config.facebookShareUrl. All three
        /// enum values have an entry, and a value without one makes the indexer in ShareLink throw
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<ShareEvent, string> sources = new Dictionary<ShareEvent, string>()
        {
            { ShareEvent.LevelComplete, "levelComplete.php" },
            { ShareEvent.HardLevelComplete, "hardLevelComplete.php" },
            { ShareEvent.LevelUp, "levelUp.php" },
        };

        private Action<bool> onShareFinished;

        public SocialController()
        {
            onFirstLogin = () => { }; 
        }
        
        /// <summary>
        /// Only passes InitializedCallback to RaveSocial.Initialize; the login status callback is
        /// registered once that callback runs.
        /// </summary>
        private void Init()
        {
            RaveSocial.Initialize(InitializedCallback);
        }
        

        private void InitializedCallback()
        {
            RaveSocial.SetLoginStatusCallback(LoginStatusCallback);
        }
        
        /// <summary>
        /// Skips the replace when the new id equals the current access token, the same comparison
        /// OnLoggedIn makes.
        /// </summary>
        public void CheatTryReplaceLocalUserId(string newLocalUserId)
        {
            string localUserId = loginInfo.AccessToken;
            if (!localUserId.Equals(newLocalUserId))
            {
                TryReplaceLocalUserId(newLocalUserId);
            }
        }

        #region Facebook

        public void UploadImage(Texture2D image)
        {
            Log.Info("UploadImage " + IsFacebookLoggedIn);

            var screenshotBytes = image.EncodeToPNG();
            
            var wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", screenshotBytes, "screenshot.png");
            wwwForm.AddField("message", "Awsome farm");
        }

        

        /// <summary>
        /// Drops every status while loginInfo is null. RaveError and any unlisted status share the
        /// error path.
        /// </summary>
        private void LoginStatusCallback(RaveSocial.LoginStatus status, string error)
        {
            if (loginInfo == null)
            {
                return;
            }

            switch (status)
            {
                case RaveSocial.LoginStatus.RaveLoggedIn:
                    OnLoggedIn();
                    break;
                case RaveSocial.LoginStatus.RaveLoggedOut:
                    LogoutComplete();
                    break;
                case RaveSocial.LoginStatus.RaveError:
                default:
                    OnRaveError(error);
                    break;
            }
        }

        /// <summary>
        /// Does nothing unless lorvozaRave reports an authenticated user.
        /// onLoginCompleteSuccessfully fires in both branches below, even while an id replacement
        /// is still pending.
        /// </summary>
        private void OnLoggedIn()
        {
            Log.Info("OnLoggedIn pre-processing...");
            
            if (!lorvozaRave.isAuthenticated())
            {
                return;
            }
            Log.Info("OnLoggedIn processing...");
            
            var oldLocalUserId = loginInfo.AccessToken;
            string raveId = lorvozaRave.currentRaveId();
            onSocialStateChanged.SafeInvoke();

            if (oldLocalUserId.Equals(raveId))
            {
                LoginComplete();
            }
            else
            {
                // LoginComplete is not called here; it runs only if Discord.User raises
                // replaceSuccessfully, which OnCoreStarted subscribed to.
                TryReplaceLocalUserId(raveId);
            }
            
            Log.Info("OnLoggedIn done");
            
            onLoginCompleteSuccessfully.SafeInvoke();
        }


        /// <summary>
        /// Opens a system window of type "rave_error" as a new dialog; the error text goes only to
        /// the log.
        /// </summary>
        private void OnRaveError(string error)
        {
            Log.Info("~~~login status error - " + error);
            Window window = null;
            var data = new SystemWindow.Data()
            {
                type = "rave_error",
                OnClose = () => window?.Close()
            };
            uiManager.ShowSystemWindow(new WindowOptions()
            {
                Data = data
            }, TargetDialog.NEW);
        }

        /// <summary>
        /// Storage is saved before GameBehaviourController.Restart, so state written before logout
        /// survives the restart.
        /// </summary>
        private void LogoutComplete()
        {
            Log.Info("LogoutComplete successfully");
            kontagent.LogEvent("social", "connect", "rave", "logout");
            onSocialStateChanged.SafeInvoke();
            storage.Save(true);
            ValroNex.Common.GameBehaviourController.Restart(false);
        }

        private void TryReplaceLocalUserId(string newAccessToken)
        {
            user.TryReplaceLocalUserId(newAccessToken);
        }

        public void Logout()
        {
            // OnCoreStoped sets the callback to null, so each public entry point registers it
            // again before calling lorvozaRave.
            RaveSocial.SetLoginStatusCallback(LoginStatusCallback);
            lorvozaRave.logoutCurrentUser();
        }

        public void Login()
        {
            RaveSocial.SetLoginStatusCallback(LoginStatusCallback);
            lorvozaRave.presentSignIn();
        }

        public void PresentProfile()
        {
            RaveSocial.SetLoginStatusCallback(LoginStatusCallback);
            lorvozaRave.presentProfile();
        }
        
        #endregion

        public void ShareLink(ShareEvent shareEvent, Action<bool> onShareFinished = null)
        {
            string innerSharingUrl = config.facebookShareUrl + sources[shareEvent] + "?level=" + (sagaInfo.ProceedLevel - 1);
        
            this.onShareFinished = onShareFinished ?? (_ => {});
        }

        private void OnHideUnity(bool isGameShown)
        {
        }

        public bool IsLoggedIn => lorvozaRave.isAuthenticated();
        private bool IsInitialized { get; set; }

        public static bool IsFacebookLoggedIn => lorvozaRave.isAuthenticated();

        /// <summary>
        /// Console command registered in OnInjected; passes a fixed token string to
        /// TryReplaceLocalUserId.
        /// </summary>
        [CommandHandler(Name = "LoginWithNewAccessToken")]
        public void LoginWithNewAccessToken()
        {
            TryReplaceLocalUserId("newAccessTokennewAccessTokenoken");
        }

        public void OnInjected()
        {
            core.onStart += OnCoreStarted;
            core.onStop += OnCoreStoped;
            CommandHandlers.RegisterCommandHandlers(this);
        }

        private void OnCoreStoped()
        {
            RaveSocial.SetLoginStatusCallback(null);
        }


        /// <summary>
        /// Each start initializes RaveSocial and adds LoginComplete as a handler of
        /// user.replaceSuccessfully.
        /// </summary>
        private void OnCoreStarted()
        {
            Init();

            user.replaceSuccessfully += LoginComplete;
        }


        /// <summary>
        /// Reached directly from OnLoggedIn or through replaceSuccessfully; every call logs
        /// analytics, but the reward below pays out once.
        /// </summary>
        private void LoginComplete()
        {
            Log.Info("LoginComplete: Rave attached successfully");
            kontagent.LogEvent("social", "connect", "rave", "login");

            onFirstLogin();
            ShowConnectFacebookReward();
        }

        public bool SaveTexture(Texture2D shareTexture)
        {
            var bytes = shareTexture.EncodeToPNG();
            return PlatformRemoteService.SaveSharedImageToGallery(bytes);
        }

        /// <summary>
        /// The flag is set and saved through the IsTakenRewardLoginFB setter before diamonds are
        /// added, so later calls return at the guard. addDiamondAction is empty because the
        /// diamonds are already credited. Example: with FBLogginReward 20, the first call adds 20
        /// diamonds and shows the dialog, and later calls do nothing.
        /// </summary>
        public void ShowConnectFacebookReward()
        {
            if (userController.IsTakenRewardLoginFB)
            {
                return;
            }
            userController.IsTakenRewardLoginFB = true;
            onSocialStateChanged.TryInvoke();

            userController.AddDiamonds(userSettings.FBLogginReward, "farm");

            var data = new ConnectFacebookReward.Data()
            {
                diamondCount = userSettings.FBLogginReward,
                addDiamondAction = () => {},
            };
            uiManager.ShowDialogWindow("ConnectFacebookReward", new WindowOptions()
            {
                Data = data
            }, TargetDialog.CURRENT);
        }
    }
}
