/*
 * Offers to share a completed level on Facebook. The button label switches between connect and
 * share with the login state, refreshed on social state changes while the window is enabled. A
 * click shows a waiting window and checks the network through a coroutine on core. It then shares
 * as a hard or normal completion, starts a login, or shows a no-internet window, closing the
 * waiting window on each branch. Init fills the message with a level number and shows the
 * hard-level image when the level was hard.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityDI;
using ValroNex.Social;
using ValroNex.Match3;
using ValroNex.Match3.Settings;

namespace ValroNex.UI
{
	public class FacebookLevelPassingWindow : BaseMonoBehaviour
	{
		#region Inspector

		[SerializeField]
		protected TextInitializer buttonText;

		[SerializeField]
		protected TextInitializer messageText;

		[SerializeField]
		protected Image hardLevelImage;

		#endregion

		#region Inject

		[Dependency]
		protected SocialController socialController;

		[Dependency]
		protected DifficultyConfiguration difficultyConfig;

		[Dependency]
		private IMatch3Controller match3Ctrl;

		[Dependency]
		protected UiManager uiManager;

		[Dependency]
		protected Discord.Core core;

		#endregion

		#region Components

		[GetComponentInChildren]
		protected Button button;

		#endregion

		#region Parameters

		private GameObject owner;

		#endregion

		public void Awake()
		{
			BuildUp();

			owner = gameObject;
			updateButtonState();

			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(OnClick);
		}

		/// <summary>
		/// The subscription is paired with OnDisable, so a disabled window stops refreshing its
		/// label.
		/// </summary>
		void OnEnable()
		{
			socialController.onSocialStateChanged += updateButtonState;
		}

		void OnDisable()
		{
			socialController.onSocialStateChanged -= updateButtonState;
		}

		private void updateButtonState()
		{
			bool isLoggedIn = socialController.IsLoggedIn;
			var messageKey = isLoggedIn ? "facebook_button_share" : "facebook_button_connect";
			buttonText.SetKey(messageKey);
			buttonText.Fill();
		}

		private void OnClick()
		{
			var waitingWindow = uiManager.ShowDialogWindow("WaitingWindow", WindowOptions.Default, TargetDialog.CURRENT);

			core.StartCoroutine(NetworkConnection.CheckNetworkExist(OnStatusWifiChanged));

			// A local function used as the network-check callback; it captures waitingWindow so
			// each branch can close it.
			void OnStatusWifiChanged(bool isConnected)
			{
				if (isConnected)
				{
					if (socialController.IsLoggedIn)
					{
						var evt = LevelWasHard() ? SocialController.ShareEvent.HardLevelComplete : SocialController.ShareEvent.LevelComplete;
						socialController.ShareLink(evt, successfully =>
						{
							uiManager.CloseWindowIfNotNull(waitingWindow);
							// The window hides itself after a successful share and stays visible
							// after a failed one.
							Show(!successfully);
						});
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
					uiManager.ShowDialogWindow("NoInternetWindow", WindowOptions.Default, TargetDialog.CURRENT);
				}
			}
		}

		public void Init()
		{
			var hard = LevelWasHard();
			hardLevelImage.gameObject.SetActive(hard);
			messageText.SetKey(hard ? "facebook_share_hardlevelcomplete_description" : "facebook_share_levelcomplete_description");
			// The parameter is LevelIndex minus one, so a LevelIndex of 12 fills in 11.
			messageText.SetParameters(new object[] { match3Ctrl.LevelIndex - 1 });
			messageText.Fill();
		}

		private bool LevelWasHard()
		{
			// Difficulty is looked up for StartedLevel, not LevelIndex.
			return difficultyConfig[match3Ctrl.StartedLevel] == DifficultyLevel.Hard;
		}

		public void Show(bool newShow)
		{
			owner.SetActive(newShow);
		}
	}
}
