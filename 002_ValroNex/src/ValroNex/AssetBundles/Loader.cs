/*
 * Drives the loading screen: it waits for three independent conditions, which are the logo fade,
 * the asset bundle manager's activation callback and a timed fake progress tween. Each condition
 * sets its own flag and calls InitializeIfPossible, so whichever finishes last lets initialization
 * continue. Once all three flags are set, it finishes the progress bar, swaps the loading cards
 * for the dog image, waits a second and creates the core asynchronously before running Init. Init
 * wires login and version updates, checks for a new client version and for content that covers the
 * saved saga level, and loads extra content if needed. It then either enters the farm directly or
 * shows the start button, and real progress events drive the bar only after the fake tween ends.
 */
using ValroNex.App;
using Discord;
using ValroNex.Farm;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using ValroNex.Common.Lorvoza;
using ValroNex.UI;

namespace ValroNex.AssetBundles
{
    using ValroNex.Common;
    using ValroNex.Triggers;
    using ValroNex.Audio;
    using DG.Tweening;
    using Saga;
    using ValroNex.Cheater;
    using ValroNex.Assets.Interface.Scripts.Windows;

    public class Loader : BaseMonoBehaviour
    {
        [Dependency("MyFarm")]
        protected MyFarmLoader myFarmLoader;
        [Dependency]
        private TriggerSystem triggerSystem;
        [Dependency]
        private ValroNex.App.Config config;
        [Dependency]
        private UiManager uiManager;
        [Dependency]
        private ClearSave clearSaveForCheats;
        [Dependency]
        private RegisterNotificationService registerNotificationService;

        [Dependency]
        protected LorvozaGeneral lorvoza;
        [Dependency]
        protected PurchaseLoader purchaseLoader;
        [Dependency]
        private AudioManager audioManager;
        [Dependency]
        protected SagaInfo sagaInfo;
        [Dependency]
        private Version version;
        [Dependency]
        private LoginInfo loginInfo;

        [SerializeField]
        private Button startGameButton;
        [SerializeField]
        private Button facebookBtn;
        [SerializeField]
		private Text userIdText;
        [SerializeField]
        private Text versionText;
        [SerializeField]
        private Text serverText;
        [SerializeField]
        private Text contentText;
        [SerializeField]
        private Text contentVersionText;

        [SerializeField]
        private GameObject progressBar;
        [SerializeField]
        private Image progressBarImage;
        [SerializeField]
        private Text progressBarText;

        [SerializeField]
        protected CanvasGroup logoBackCanvasGroup;
        [SerializeField]
        protected Image egLogo;

        [GetComponent(ComponentLocation.Children, ChildName = "Dog")]
        protected CanvasGroup dogCanvasGroup;
        [GetComponent(ComponentLocation.Children, ChildName = "BadConnection")]
        protected CanvasGroup badConnectionCG;
        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup mainCanvasGroup;

        [SerializeField]
        protected LoaderCardController loaderCardController;

        /// <summary>
        /// Caps rendering at 60 frames per second before any Start runs.
        /// </summary>
        void Awake()
        {
            UnityEngine.Application.targetFrameRate = 60;
        }

        /// <summary>
        /// Static, so it keeps its value across scene reloads within one run. Only the first Loader
        /// plays the logo fade and initializes the cheater view; later ones skip past the logo.
        /// </summary>
        private static bool IsFirstStart = true;

        /// <summary>
        /// Readiness flags that InitializeIfPossible checks together; each one is set by its own
        /// asynchronous callback.
        /// </summary>
        private bool fakeLoadingFinished;
        private bool assetBundlesReady;
        private bool logoAnimationFinished;

        void Start()
        {
            startGameButton.gameObject.SetActive(false);

            ResolveComponents();
            SetConfig();
            StartFakeProgressAnimation();

            ExceptionListener.Instance.WarmUp();

            // These handlers are subscribed after the fake tween has started, and
            // OnProgressChanged ignores real progress until that tween ends.
            AssetBundleManager.Instance.ProgressChanged += OnProgressChanged;
            AssetBundleManager.Instance.LoadingStarted += OnLoadingStarted;
            AssetBundleManager.Instance.OnBadConnection += OnBadConnection;

            // When activation completes, the bundle flag is set and all three handlers are
            // removed, so later manager events no longer touch this screen.
            AssetBundleManager.Instance.Activate(() =>
            {
                assetBundlesReady = true;
                InitializeIfPossible();

                PlatformRemoteService.ShowLoadingWheel(false);

                AssetBundleManager.Instance.ProgressChanged -= OnProgressChanged;
                AssetBundleManager.Instance.LoadingStarted -= OnLoadingStarted;
                AssetBundleManager.Instance.OnBadConnection -= OnBadConnection;
            });

            // The else branch sets the logo flag at once, so only the bundles and the fake tween
            // gate initialization.
            if (IsFirstStart)
            {
                logoBackCanvasGroup.alpha = 1.0f;
                egLogo.DOFade(1.0f, 1.0f).OnComplete(() =>
                {
                    logoAnimationFinished = true;
                    InitializeIfPossible();
                });

                var cheaterView = FindObjectOfType<CheaterView>();
                if (cheaterView != null) {
                    cheaterView.Init();
                }

                IsFirstStart = false;
            }
            else
            {
                logoBackCanvasGroup.alpha = 0;
                logoAnimationFinished = true;
                InitializeIfPossible();
            }
        }

        /// <summary>
        /// Fills the bar from 0 to 0.8 over three seconds when base content is already present, or
        /// to 0.4 otherwise. The remaining range is left for real progress or for the final fill to
        /// 1.
        /// </summary>
        private void StartFakeProgressAnimation()
        {
            progressBar.gameObject.SetActive(true);
            progressBarImage.fillAmount = 0;
            this.fakeLoadingFinished = false;

            float targetFillAmount = AssetBundleManager.Instance.IsBaseContentReady ? 0.8f : 0.4f;
            progressBarImage.DOFillAmount(targetFillAmount, 3f).OnComplete(() =>
            {
                this.fakeLoadingFinished = true;
                InitializeIfPossible();
            }).OnUpdate(UpdateProgressBarText);
        }

        /// <summary>
        /// Selects a config named after the current target id, so a target "x" gives "config_x".
        /// With no target, the config name is left unchanged.
        /// </summary>
        private static void SetConfig()
        {
            var target = PlatformRemoteService.CurrentTargetId;
            if (target != null) {
                Core.SetConfigName("config_" + target.ToString());
            }
        }

        /// <summary>
        /// Maps real progress from 0..1 onto the bar's 0.4..0.8 band, so progress 0.5 gives a fill
        /// of 0.6. Calls that arrive before the fake tween ends are dropped.
        /// </summary>
        private void OnProgressChanged(float progress)
        {
            if (this.fakeLoadingFinished) {
                progressBarImage.fillAmount = 0.4f + progress * 0.4f;
                UpdateProgressBarText();
            }
        }

        /// <summary>
        /// Shows the fill as a percentage with one decimal, so a fill of 0.6 displays "Loading...
        /// (60.0%)". It is also used as the tween update callback.
        /// </summary>
        private void UpdateProgressBarText() {
            progressBarText.text = string.Format("Loading... ({0:F1}%)", progressBarImage.fillAmount * 100f);
        }

        /// <summary>
        /// The loading name is ignored; any start of loading brings in the cards.
        /// </summary>
        private void OnLoadingStarted(string obj)
        {
            ActivateCards();
        }

        /// <summary>
        /// Starts the fade-in only while the warning is fully hidden, so repeated bad-connection
        /// events do not restart it. InitializeIfPossible fades it back out.
        /// </summary>
        private void OnBadConnection()
        {
            if (badConnectionCG.alpha <= 0)
            {
                badConnectionCG.DOFade(1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Called from each of the three readiness callbacks; it returns early until all three
        /// flags are true.
        /// </summary>
        private void InitializeIfPossible()
        {
            // While the logo flag is set, each call starts fading the logo backdrop out and then
            // stops it catching raycasts, so the controls beneath it receive input.
            if (logoAnimationFinished) {
                logoBackCanvasGroup.DOFade(0, 1.0f).OnComplete(() => {
                    logoAnimationFinished = true;
                    logoBackCanvasGroup.blocksRaycasts = false;
                });
            }

            if (!logoAnimationFinished || !assetBundlesReady || !fakeLoadingFinished) {
                return;
            }

            // Starts a slow five-second fill to 1 so the bar keeps moving while the core is
            // created. The core callback kills this tween and snaps the bar to full in 0.1
            // seconds.
            progressBarImage.DOFillAmount(1, 5f).OnUpdate(UpdateProgressBarText);
            badConnectionCG.DOFade(0, 1.0f);
            DeactivateCards();

            // The one-second delay gives the one-second fades started above time to finish before
            // core creation begins.
            DoAfterDelay(1.0f, () => 
            {
                Core.CreateCoreAsync(() =>
                {
                    progressBarImage.DOKill(false);
                    progressBarImage.DOFillAmount(1, 0.1f).OnUpdate(UpdateProgressBarText);

                    Init();
                });
            });

        }

        /// <summary>
        /// Fades the dog image out only if it is fully shown, and lets the card controller spawn
        /// cards.
        /// </summary>
        private void ActivateCards()
        {
            if (dogCanvasGroup.alpha >= 1.0f)
            {
                dogCanvasGroup.DOFade(0, 1.0f);
            }
            loaderCardController.SpawnEnabled = true;
        }

        /// <summary>
        /// Reverses ActivateCards: it brings the dog image back and sends the cards out.
        /// </summary>
        private void DeactivateCards()
        {
            dogCanvasGroup.DOFade(1, 1.0f);
            loaderCardController.FlyOutCards(true);
        }

        /// <summary>
        /// Runs from Init and again on each loginComplete event. With a null or empty user id
        /// nothing changes; otherwise the id is parsed as a 64-bit integer, which throws on
        /// non-numeric text.
        /// </summary>
        private void UpdateLoginInfo()
        {
            if (!string.IsNullOrEmpty(loginInfo.UserId))
            {
                lorvozaManager.setUserID(System.Convert.ToInt64(loginInfo.UserId));

                userIdText.text = "ID: " + loginInfo.UserId;
            }
        }

        private void UpdateServerInfo()
        {
            serverText.text = "Server: v" + version.ServerVersion;
        }

        #region Loading game.

        /// <summary>
        /// Goes straight to the farm while the tutorial start block is unfinished. Otherwise it
        /// fades in the start button and the Facebook button, and the start button's click listener
        /// from Init leads to LoadFarm.
        /// </summary>
        private void LoadUIOrFarm()
        {
            if (IsInteractiveAvailable())
            {
                LoadFarm();
            }
            else
            {
                startGameButton.gameObject.SetActive(true);
                startGameButton.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                facebookBtn.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
            }
        }

        /// <summary>
        /// Runs once the core exists. The event subscriptions come before the direct
        /// UpdateLoginInfo and UpdateServerInfo calls, so the texts refresh both now and when login
        /// or version loading completes later.
        /// </summary>
        private void Init()
        {
            BuildUp();

            UnityMessageHandler.EscapeActions.Add(uiManager.ShowExitWindow);

            loginInfo.loginComplete += UpdateLoginInfo;
            version.LoadingComplete += UpdateServerInfo;

            AssetBundleManager.Instance.SaveSagaLevel(sagaInfo.ProceedLevel);
            AssetBundleManager.Instance.BuildUp();
            ExceptionListener.Instance.BuildUp();
            logoBackCanvasGroup.gameObject.SetActive(false);
            versionText.text = "Client: v" + config.Version.CurrentVersion;
            contentVersionText.text = "Content: v" + AssetBundleManager.Instance.ContentVersion;

            UpdateLoginInfo();
            UpdateServerInfo();

            startGameButton.onClick.AddListener(LoadFarm);

			PlayStartUpSound();
            
            registerNotificationService.Initialize();

            purchaseLoader.Load();

            // With a new version available, the dialog's close callback resumes through
            // LoadUIOrFarm. With an outdated version, neither branch runs and the screen stays as
            // it is.
            if (!IsNewVersionEnable() && !version.VersionOutdated) {
                // If the bundles already cover the saved saga level, the bar is hidden and the
                // game proceeds. Otherwise the bar fills towards 1 while the missing content
                // loads, and OnAdditionalContentLoaded continues from there.
                if (AssetBundleManager.Instance.IsContentReady(sagaInfo.ProceedLevel)) {
                    AssetBundleManager.Instance.ActivateBackgroundLoading();
                    progressBar.gameObject.SetActive(false);
                    LoadUIOrFarm();
                } else {
                    Log.Info("Save saga level greater than expected, additional content will be loaded");

                    progressBarImage.DOKill(false);
                    progressBarImage.DOFillAmount(1, 5f).OnUpdate(UpdateProgressBarText);
                    AssetBundleManager.Instance.LoadAdditionalContent(sagaInfo.ProceedLevel, OnAdditionalContentLoaded);
                }
            }

            // A missing session count counts as 0, so the first session stores 1.
            var noOfSessions = triggerSystem.GetIntParameter(TriggerIntParameters.sessions_count) ?? 0;
            triggerSystem.SetIntParameter(TriggerIntParameters.sessions_count, noOfSessions + 1);
            
            var cheatView = FindObjectOfType<CheaterView>();
            if (cheatView != null) {
                cheatView.CreateModules(config, clearSaveForCheats);
            }

            var facebookProfilePicture = FindObjectOfType<FacebookProfileButton>();
            if (facebookProfilePicture != null) {
                facebookProfilePicture.Init();
            }
        }

        /// <summary>
        /// On failure, only the no-internet dialog is shown and the loading screen does not
        /// advance.
        /// </summary>
        private void OnAdditionalContentLoaded(bool isSuccess)
        {
            if (isSuccess)
            {
                AssetBundleManager.Instance.ActivateBackgroundLoading();
                progressBar.gameObject.SetActive(false);
                LoadUIOrFarm();
            }
            else
            {
                AssetBundleManager.Instance.ShowNoInternetDialog();
            }
        }

        /// <summary>
        /// Also shows the new-version dialog when one is available. A true result means control has
        /// passed to that dialog, which calls LoadUIOrFarm when closed.
        /// </summary>
        private bool IsNewVersionEnable()
        {
            if (version.NewVersionAvailable)
            {
                uiManager.ShowDialogWindow("NewVersionAvailable", new WindowOptions { Data = new NewVersionAvailableWindow.Data { OnClosed = LoadUIOrFarm } }, TargetDialog.NEW);
            }

            return version.NewVersionAvailable;
        }

        /// <summary>
        /// True while the tutorial_game_start block is unfinished, which makes LoadUIOrFarm skip
        /// the start button.
        /// </summary>
        private bool IsInteractiveAvailable()
        {
            return !triggerSystem.IsBlockFinished("tutorial_game_start");
        }

        /// <summary>
        /// Turns off raycasts on the whole loader so no further clicks reach its buttons while the
        /// farm loads.
        /// </summary>
        private void LoadFarm()
        {
            mainCanvasGroup.blocksRaycasts = false;
            facebookBtn.GetComponent<FacebookProfileButton>().Dispose();
            myFarmLoader.LoadMyFarm();
        }

        /// <summary>
        /// Plays the start sound now and the start theme music two seconds later.
        /// </summary>
        private void PlayStartUpSound()
        {
            audioManager.PlaySound("game_start");

            this.DoAfterDelay(timeOut: 2f, action: () =>
            {
                audioManager.PlayMusic("game_start_theme");
            });
        }

        #endregion
    }
}
