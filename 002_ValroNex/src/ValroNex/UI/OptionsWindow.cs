/*
 * Settings window with sound, music and notification toggles, buttons for support, credits, terms,
 * privacy and purchase restore, and text showing the user ID, client, content and server versions.
 * Each Show calls Init, which reloads the toggle states, rebinds every listener and fills in the
 * info texts. Language buttons are hooked only once, in Awake. Init also subscribes to the
 * Facebook reward event and the purchase restore event, and OnCloseClicked removes those two
 * subscriptions before closing. A restore first shows a waiting window and checks the network,
 * then either starts the restore or shows a no-internet dialog.
 */
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using Discord;
using ValroNex.AssetBundles;
using ValroNex.Audio;
using ValroNex.Common;
using ValroNex.Common.Lorvoza;

namespace ValroNex.UI
{
	public class OptionsWindow : WindowBehaviour
	{
		[SerializeField]
		private UIToggle soundSwitcher;

		[SerializeField]
		private UIToggle musicSwitcher;

		[SerializeField]
		private UIToggle notificationSwitcher;

		[SerializeField]
		private Button supportButton;

		[SerializeField]
		private Button creditsButton;

		[SerializeField]
		private Button termServiceButton;

		[SerializeField]
		private Button privacyPolicyButton;

		[SerializeField]
		private Button restorePurchaseButton;

		[SerializeField]
		private FacebookProfileButton facebookProfile;

		[Header("Info")]
		[SerializeField]
		private Text userIdText;

		[SerializeField]
		private Text versionText;

		[SerializeField]
		private Text contentVersionText;

		[SerializeField]
		private Text serverText;

		[Dependency]
		protected RegisterNotificationService notificationService;

		[Dependency]
		protected AudioManager audioManager;

		[Dependency]
		protected StringsController stringsController;

		[Dependency]
		protected LorvozaGeneral lorvoza;

		[Dependency]
		protected Purchase purchase;

		[Dependency]
		private Config config;

		[Dependency]
		private LoginInfo loginInfo;

		[Dependency]
		protected Discord.Version version;

		[Dependency]
		protected UiManager uiManager;

		[Dependency]
		protected PlacementIntegrator placements;

		[Dependency]
		protected Discord.Core core;

		private Action onPurchaseRestore;

		protected override void Awake()
		{
			BuildUp();

			// These subscriptions are made only once, here, because Init runs again on every Show.
			OptionsLanguageButton[] optionsLanguageButtons = GetComponentsInChildren<OptionsLanguageButton>();
			foreach (var button in optionsLanguageButtons)
			{
				button.Clicked += ChangeLanguage;
			}
			
			facebookProfile.Init();
		}

		private void ChangeLanguage(SystemLanguage language)
		{
			stringsController.ChangeLanguage(language);
		}

		private void OnSupportClicked()
		{
			lorvoza.ShowSupport();
		}

		private void OnCreditsClicked()
		{
			uiManager.ShowDialogWindow("CreditsWindow", WindowOptions.Default, TargetDialog.CURRENT);
		}

		private void OnTermServiceClicked()
		{
			lorvoza.ShowTerms();
		}

		private void OnPrivacyPolicyClicked()
		{
			lorvoza.ShowPrivacy();
		}

		private void OnRestorePurchase()
		{
			var waitingWindow = uiManager.ShowDialogWindow("WaitingWindow", WindowOptions.Default, TargetDialog.CURRENT);
			// The coroutine runs on core rather than on this window, so it keeps running if the
			// window's object is disabled. The waiting window is closed on both outcomes.
			core.StartCoroutine(NetworkConnection.CheckNetworkExist(isConnected =>
			{
				if (isConnected)
				{
					uiManager.CloseWindowIfNotNull(waitingWindow);
					// Arms a one-shot completion action, which OnRestorePurchaseComplete runs once
					// and then clears.
					onPurchaseRestore = () => { };
					purchase.Restore();
				}
				else
				{
					uiManager.CloseWindowIfNotNull(waitingWindow);
					uiManager.ShowDialogWindow("NoInternetWindow", WindowOptions.Default, TargetDialog.CURRENT);
				}
			}));
		}

		private void OnRestorePurchaseComplete(RestoreInfo info)
		{
			// A completion that arrives with no armed action does nothing.
			if (onPurchaseRestore != null)
			{
				onPurchaseRestore();
				onPurchaseRestore = null;
			}
		}

		public override void Show()
		{
			base.Show();

			Init();
			placements.LogPlacement(KontagentIntegrator.Placement_OptionsOpen);
		}

		private void Init()
		{
			// Toggle values are written before UpdateState is re-attached below.
			soundSwitcher.IsOn = audioManager.SoundsEnabled;
			musicSwitcher.IsOn = audioManager.MusicEnabled;
			notificationSwitcher.IsOn = notificationService.Enabled;
			
			// Removing before adding keeps repeated Show calls from stacking duplicate handlers on
			// the buttons and toggles.
			soundSwitcher.OnStateChanged.RemoveAllListeners();
			musicSwitcher.OnStateChanged.RemoveAllListeners();
			notificationSwitcher.OnStateChanged.RemoveAllListeners();
			supportButton.onClick.RemoveAllListeners();
			creditsButton.onClick.RemoveAllListeners();
			termServiceButton.onClick.RemoveAllListeners();
			privacyPolicyButton.onClick.RemoveAllListeners();
			restorePurchaseButton.onClick.RemoveAllListeners();

			soundSwitcher.OnStateChanged.AddListener(UpdateState);
			musicSwitcher.OnStateChanged.AddListener(UpdateState);
			notificationSwitcher.OnStateChanged.AddListener(UpdateState);
			supportButton.onClick.AddListener(OnSupportClicked);
			creditsButton.onClick.AddListener(OnCreditsClicked);
			termServiceButton.onClick.AddListener(OnTermServiceClicked);
			privacyPolicyButton.onClick.AddListener(OnPrivacyPolicyClicked);
			restorePurchaseButton.onClick.AddListener(OnRestorePurchase);
			// Taking the Facebook reward closes the window. This event and onRestoreComplete are
			// unsubscribed only in OnCloseClicked.
			facebookProfile.OnTakenReward += OnCloseClicked;
			facebookProfile.updateButtonState();

			purchase.onRestoreComplete += OnRestorePurchaseComplete;

			userIdText.text = "ID: " + loginInfo.UserId;
			versionText.text = "Client: v" + config.Version.CurrentVersion;
			contentVersionText.text = "Content: v" + AssetBundleManager.Instance.ContentVersion;
			serverText.text = "Server: v" + version.ServerVersion;
		}

		private void UpdateState()
		{
			// Any toggle change pushes all three states to the services, not just the one that
			// changed.
			audioManager.MusicEnabled = musicSwitcher.IsOn;
			audioManager.SoundsEnabled = soundSwitcher.IsOn;
			notificationService.Enabled = notificationSwitcher.IsOn;
		}

		public void OnCloseClicked()
		{
			// Drops the two event subscriptions made in Init before the window closes.
			facebookProfile.OnTakenReward -= OnCloseClicked;
			purchase.onRestoreComplete -= OnRestorePurchaseComplete;
			Close();
		}
	}
}
