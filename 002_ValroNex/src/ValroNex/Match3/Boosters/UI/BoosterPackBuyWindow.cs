/*
 * Shows a purchase window for one booster pack. ShowWindow fills the image, price, title,
 * description and total booster count from BoosterShop. OnEnable shows the user's diamond balance
 * each time the window becomes active. Show and Close log placement events after the base
 * behaviour, and BuildFrom copies the displayed content from another instance of this window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using DG.Tweening;
using Discord;
using ValroNex.User;
using ValroNex.UI;
using ValroNex.Common;
using ValroNex.Match3.Boosters.BoostersPack;

namespace ValroNex.Match3.Boosters.UI
{
	public class BoosterPackBuyWindow : WindowBehaviour
	{
		[Dependency]
		protected BoosterShop boosterShop;
		[Dependency]
		protected UserController userController;
		[Dependency]
		protected PlacementIntegrator placements;

		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "PackImage")]
		private Image packImage;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "CountCurrency")]
		private Text countCurrency;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Title")]
		private Text title;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "BoosterDiscritionText")]
		private Text boosterDiscritionText;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "CountBooster")]
		private Text countBooster;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "DiamondText")]
		private Text diamondText;
		[GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "BuyButton")]
		private Button buyButton;

		/// <summary>
		/// Unity runs Awake before OnEnable, so the injected userController is ready when OnEnable
		/// reads Diamonds.
		/// </summary>
		protected override void Awake() 
		{
			BuildUp();
			buyButton.onClick.AddListener(NotifySubmit);
		}

		public void ShowWindow(BoosterPackType type)
		{
			int boosterCount = 0;
			packImage.sprite = boosterShop.GetBoosterPackSprite(type);
			countCurrency.text = boosterShop.GetPrice(type).ToString();
			title.text = string.Format(Strings.Get("booster_pack_buy_title"));
			// The description key is built from the lower-cased pack type name, so a type Foo
			// reads the key booster_pack_buy_description_foo.
			boosterDiscritionText.text = string.Format(
				Strings.Get("booster_pack_buy_description_" + type.ToString().ToLower()));

			var boosterPack = boosterShop.GetBoosterPack(type);
			// The count shown is the sum of Count over every booster in the pack; for example,
			// entries of 3 and 2 show 5.
			for (int i = 0; i < boosterPack.Boosters.Length; i++) 
			{
				boosterCount += boosterPack.Boosters[i].Count;
			}
			
			countBooster.text = string.Format(
				Strings.Get("booster_pack_buy_count_booster"), 
				boosterCount);
		}

		private void OnEnable()
		{
			// This runs on every activation, so the balance is re-read each time the window is
			// enabled.
			diamondText.text = userController.Diamonds.ToString();
		}

		public override void Show()
		{
			base.Show();
			// Logged after base.Show, on every show.
			placements.LogPlacement(KontagentIntegrator.Placement_BoostersMenuOpen);
		}

		public override void Close(System.Action onClose = null)
		{
			base.Close(onClose);
			// Logged after base.Close has been given the callback.
			placements.LogPlacement(KontagentIntegrator.Placement_BoostersMenuClosed);
		}

		/// <summary>
		/// Copies the shown fields from the other window. diamondText is not copied and is left to
		/// OnEnable.
		/// </summary>
		public override void BuildFrom(GameObject other)
		{
			base.BuildFrom(other);
			var oldBuyWindow = other.GetComponent<BoosterPackBuyWindow>();
			packImage.sprite = oldBuyWindow.packImage.sprite;
			countCurrency.text = oldBuyWindow.countCurrency.text;
			title.text = oldBuyWindow.title.text;
			boosterDiscritionText.text = oldBuyWindow.boosterDiscritionText.text;
			countBooster.text = oldBuyWindow.countBooster.text;
		}
	}
}
