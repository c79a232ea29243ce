/*
 * Panel for a visited friend's farm. Show activates it and starts a loop that copies the
 * horseshoe count, diamonds and friend farm name into texts once per second. It also sets the feed
 * button from whether the friend's animals are hungry. The button handlers only raise
 * FeedBtnClicked or ExitBtnClicked, and their empty default delegates let them fire with no
 * subscribers.
 */
using Discord;
using ValroNex.Farm;
using ValroNex.Inventories;
using ValroNex.User;
using System;
using UnityDI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
	[InjectableSceneObject]
	public class FriendFarmPanel : BaseMonoBehaviour
	{
		public event Action FeedBtnClicked = delegate {
		};

		public event Action ExitBtnClicked = delegate {
		};

		[SerializeField]
		private GameObject feedBtnObject;

		[SerializeField]
		private Text moneyText;

		[SerializeField]
		private Text diamondsText;

		[SerializeField]
		private Text farmNameText;

		[SerializeField]
		private Text farmLevelText;

		[Dependency("FriendFarm")]
		protected FriendFarmStateReporter friendFarmStateReporter;

		[Dependency("FriendFarm")]
		protected FarmControllerNameHandler friendFarmNameHandler;

		[Dependency]
		protected UserController userController;

		[Dependency]
		protected ResourceInventoryController resourceInventory;

		private IEnumerator UpdateView()
		{
			// Runs until the coroutines are stopped or the object is deactivated, so the texts
			// refresh at most once a second.
			while (true)
			{
				moneyText.text = resourceInventory.HorseShoes.ToString();
				diamondsText.text = userController.Diamonds.ToString();
				farmNameText.text = friendFarmNameHandler.GetFarmName();
				yield return new WaitForSeconds(1f);
			}
		}

		public void HandleFeedBtnClick()
		{
			this.FeedBtnClicked();
		}

		public void HandleExitBtnClick()
		{
			this.ExitBtnClicked();
		}

		public void Show()
		{
			base.gameObject.SetActive(true);
			// Setup runs only while the reporter is unset. The refresh loop starts on every show,
			// as deactivation stops it; StopAllCoroutines first keeps a second loop from running
			// next to one already started.
			if (friendFarmStateReporter == null)
			{
				BuildUp();
			}
			StopAllCoroutines();
			StartCoroutine(UpdateView());
			UpdateFeedBtnState();
		}

		public void UpdateFeedBtnState()
		{
			if (friendFarmStateReporter != null)
			{
				feedBtnObject.SetActive(friendFarmStateReporter.IsAnimalsHungry);
			}
		}

		public void SetFeedBtnState(bool enabled)
		{
			feedBtnObject.SetActive(enabled);
		}
	}
}
