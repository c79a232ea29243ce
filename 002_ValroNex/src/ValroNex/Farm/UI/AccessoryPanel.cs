/*
 * Lets the player choose one of three accessories for an animal, previews the choice on the
 * animal's graphics, and on confirmation charges diamonds when needed before applying it. Call
 * SetUserController and then Generate before any confirmation. Generate stores the animal, item
 * list, price, info flag and callback, then wires the buttons, sets each slot's purchased or price
 * look, clears every highlight and selects the animal's current accessory or the first one.
 * Confirming sets the accessory on the animal's controller, runs the stored callback and notifies
 * the trigger system that the panel was hidden. Show and Hide fade the shared CanvasGroup.
 */
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Discord;
using ValroNex.Farm.MapObjects.Animals;
using ValroNex.Triggers;
using ValroNex.UI.AttentionCatching;
using ValroNex.User;

namespace ValroNex.Farm.UI
{
	public class AccessoryItem
	{
		public string id;
		public bool purchased;
		public Sprite icon;
	}

	[InjectableSceneObject]
	public class AccessoryPanel : BaseMonoBehaviour
	{
		[GetComponent(ComponentLocation.Self)] private CanvasGroup canvasGroup;
		[SerializeField] private AccessoryPanelButton[] accessoryButtons = new AccessoryPanelButton[3];
		[SerializeField] private Button confirmButton;
		[SerializeField] private Text freeChoiseText;

		[Dependency] private TriggerSystem triggerSystem;

		private event Action OnComplete = () => { };

		/// <summary>
		/// Both setup loops index accessories and accessoryButtons from 0 to 2, so each needs at
		/// least three entries.
		/// </summary>
		private const int MaxAccessoryCount = 3;
		private AnimalView animal;
		private AccessoryItem selectedAccessory;
		private List<AccessoryItem> accessories;
		private UserController userController;

		public bool IsVisible
		{
			// True as soon as the alpha leaves 0 during a fade-in, and until a fade-out has fully
			// finished.
			get { return canvasGroup.alpha != 0; }
		}

		private void OnAccessoryConfirmed()
		{
			// OR-folds the purchased flags: true if any item in the list is purchased, false for
			// an all-unpurchased or empty list.
			bool atLeastOneWasPurchased =
				accessories.Aggregate(false, (current, accessory) => current | accessory.purchased);

			// Charges only for an unpurchased pick when something was already bought. Example:
			// flags [true, false, false] with index 1 chosen spends AccessoryPrice; flags [false,
			// false, false] make the choice free.
			if (!selectedAccessory.purchased & atLeastOneWasPurchased)
			{
				// On a failed spend the accessory is not applied and OnComplete does not run.
				userController.SpendDiamonds(AccessoryPrice, "farm", success =>
				{
					if (success) 
						OnAccessoryConfirmationComplete(atLeastOneWasPurchased);
				}, true);
			}
			else
			{
				OnAccessoryConfirmationComplete(atLeastOneWasPurchased);
			}
		}

		private void OnAccessoryConfirmationComplete(bool atLeastOneWasPurchased)
		{
			animal.Controller.SetAccessory(selectedAccessory.id);
			// Happiness starts only after a free choice, when no accessory in the list had been
			// purchased.
			if (atLeastOneWasPurchased == false) animal.StartHappiness();

			OnComplete();

			triggerSystem.NotifyEventHappened(TriggerEvents.accessory_panel_hidden, 1);
		}

		private bool CanShowInfo { get; set; }

		private int AccessoryPrice { get; set; }

		public AttentionCatcher SubmitButton
		{
			get { return confirmButton.GetComponent<AttentionCatcher>(); }
		}

		/// <summary>
		/// Moves the highlight from the old item, found by id, to the new one and only previews the
		/// accessory on the graphics; the controller receives it only on confirmation.
		/// </summary>
		private void SelectAccessory(int idx)
		{
			if (selectedAccessory != null)
			{
				int prevIdx = GetSelectedAccessoryItem();
				Deselect(prevIdx);
			}

			selectedAccessory = accessories[idx];
			Select(idx);

			animal.Graphics.SetAccessory(selectedAccessory.id);
		}

		private void Select(int index)
		{
			accessoryButtons[index].ShowSelection(true);
		}

		private void Deselect(int index)
		{
			accessoryButtons[index].ShowSelection(false);
		}

		public void SetUserController(UserController userController)
		{
			this.userController = userController;
		}

		public void Generate(AnimalView animal, List<AccessoryItem> animalAccessories, Action OnComplete, int cost, bool showAccessoryInfo)
		{
			this.animal = animal;
			// Clearing first makes each Generate replace the previous callback instead of stacking
			// on it.
			this.OnComplete = null;
			this.OnComplete += OnComplete;
			accessories = animalAccessories;
			AccessoryPrice = cost;
			CanShowInfo = showAccessoryInfo;

			InitButtons();
			InitializeAccessoryInfo();
			for (int i = 0; i < MaxAccessoryCount; i++)
			{
				Deselect(i);
			}

			freeChoiseText.gameObject.SetActive(!CanShowInfo);
						
			// Seeds selectedAccessory so that SelectAccessory can find its index by id and
			// highlight it.
			selectedAccessory = !string.IsNullOrEmpty(animal.Info.Accessory) ? GetAccessoryByID(animal.Info.Accessory) : accessories[0];
			SelectAccessory(GetSelectedAccessoryItem());
		}

		public void Show()
		{
			// Clicks are re-enabled only once the fade-in completes.
			canvasGroup.DOFade(1, 0.2f).OnComplete(() => { canvasGroup.blocksRaycasts = true; });
		}

		public void Hide()
		{
			canvasGroup.DOFade(0, 0.2f);
			// Clicks are blocked at once, while the fade-out is still running.
			canvasGroup.blocksRaycasts = false;
		}

		private void InitButtons()
		{
			confirmButton.onClick.RemoveAllListeners();
			confirmButton.onClick.AddListener(OnAccessoryConfirmed);

			for (int i = 0; i != accessoryButtons.Length; ++i)
			{
				// Copies the loop index so that each click handler captures its own slot.
				int j = i;
				accessoryButtons[j].Init(() => SelectAccessory(j), accessories[i].icon);
			}
		}

		private void InitializeAccessoryInfo()
		{
			for (int i = 0; i < MaxAccessoryCount; i++)
			{
				var accessoryItem = accessories[i];
				var accessoryButton = accessoryButtons[i];

				// A purchased slot shows its Purchased group; any other slot shows NonPurchased
				// with the price text filled in.
				if (accessoryItem.purchased)
				{
					var canvasGroup =
						GetComponentInChildren<CanvasGroup>(accessoryButton.gameObject, "Purchased");
					canvasGroup.alpha = 1;

					canvasGroup = GetComponentInChildren<CanvasGroup>(accessoryButton.gameObject, "NonPurchased");
					canvasGroup.alpha = 0;
				}
				else
				{
					var canvasGroup =
						GetComponentInChildren<CanvasGroup>(accessoryButton.gameObject, "NonPurchased");
					canvasGroup.alpha = 1;
					var priceText = GetComponentInChildren<Text>(canvasGroup.gameObject, "Price");
					priceText.text = AccessoryPrice.ToString();

					canvasGroup = GetComponentInChildren<CanvasGroup>(accessoryButton.gameObject, "Purchased");
					canvasGroup.alpha = 0;
				}

				accessoryButton.ShowAdditionalInfo(CanShowInfo);
			}
		}
		
		private int GetSelectedAccessoryItem()
		{
			// Returns -1 when no item has the selected id.
			return accessories.FindIndex(x => x.id.Equals(selectedAccessory.id));
		}
		
		private AccessoryItem GetAccessoryByID(string id)
		{
			return accessories.Find(x => x.id.Equals(id));
		}

		protected void Awake()
		{
			BuildUp();
		}
	}
}
