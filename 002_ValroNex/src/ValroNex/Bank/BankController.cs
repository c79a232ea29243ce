/*
 * Drives in-app purchases for the bank: it opens the bank windows with current store prices,
 * starts purchases and turns completed purchases into lives or diamonds. OnInjected subscribes to
 * the purchase service, whose events fill the price table, report restore results and deliver
 * purchase outcomes. A purchase flows from RequestToBuy, which stores the caller's callback, to
 * OnPurchaseComplete, which logs analytics, grants the reward or shows an error window, saves
 * cloud storage and then invokes that callback. IsActive is set by any successful purchase and
 * reset only by Inactive.
 */
using ValroNex.UI;
using Discord;
using ValroNex.Common;
using ValroNex.Match3;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValroNex.User;
using UnityDI;

namespace ValroNex.Bank
{
	[InjectableObject(Scope = InjectableScope.Shared, TypeBindings = new Type[] { typeof(BankControllerPopupHandler), typeof(BankControllerForPopup), typeof(IAPActivity) })]
	public class BankController : BankControllerForPopup, Bank.BankControllerPopupHandler, IAPActivity, IDependent
	{
		[Dependency]
		protected BankSettings bankSettings;

		[Dependency]
		protected ProductInformation productSettings;

		[Dependency]
		protected Purchase purchase;

		[Dependency]
		protected UiManager uiManager;

		[Dependency]
		protected UserController userController;

		[Dependency]
		protected Kontagent kontagent;

		[Dependency]
		private Match3LivesController livesController;

		[Dependency]
		protected CloudStorage storage;

		[Dependency]
		protected EventReporter eventReporter;

		// One slot shared by all purchases: each RequestToBuy overwrites it, and it is not cleared
		// after it runs, so it is called for every later purchase completion until it is replaced.
		private Action<bool> onComplete;

		// Null until product information arrives with at least one product; window data and
		// analytics prices are used only once it is set.
		private Dictionary<BankKey, ProductInfo> actualPrices;

		public BankController()
		{
		}

		public void OnInjected()
		{
			SubscribePurchase();

			IsActive = false;
		}

		private void SubscribePurchase()
		{
			purchase.onPurchaseComplete += OnPurchaseComplete;
			purchase.onRestoreComplete += OnRestoreComplete;
			purchase.onProductInformationReady += OnProductInformationReady;
		}

		private void OnRestoreComplete(RestoreInfo restoreInfo)
		{
			// The suffixes yield one of three types, such as purchases_restore_empty for a
			// successful restore that found no products.
			string systemWindowType = "purchases_restore";
			if (restoreInfo.Succeed == true)
			{
				if (restoreInfo.ProductsCount != 0)
				{
					systemWindowType += "_succeeded";
				}
				else
				{
					systemWindowType += "_empty";
				}
			}
			else
			{
				systemWindowType += "_failed";
			}
			this.uiManager.ShowSystemWindow(new UI.WindowOptions
			{
				Data = new SystemWindow.Data
				{
					type = systemWindowType
				}
			},
			TargetDialog.CURRENT);
		}

		private bool HasActualPrices()
		{
			return actualPrices != null;
		}

		public void ShowBankPopup()
		{
			uiManager.ShowDialogWindow("BankWindow", new UI.WindowOptions { Data = CreateBankData() },
				TargetDialog.CURRENT);
		}

		private BankWindow.Data CreateBankData(int price = 0, Action<bool> onComplete = null)
		{
			BankWindow.Data data = new BankWindow.Data
			{
				bankController = this,
				currentPrice = price
			};

			if (HasActualPrices())
			{
				data.prices = actualPrices;
			}

			data.ApplyCallback(onComplete);

			return data;
		}

		public void ShowMiniBankPopup(int price, Action<bool> onComplete)
		{
			uiManager.ShowDialogWindow("MiniBankWindow", new UI.WindowOptions
			{
				Data = CreateBankData(price, onComplete)
			}, TargetDialog.CURRENT);
		}

		public void RequestToBuy(BankKey key, Action<bool> onComplete)
		{
			string productId = productSettings.GetProductIdByBankKey(key);

			this.onComplete = onComplete;

			purchase.Buy(productId);

			// The price is rounded to a whole number for the event; for example, 4.99 becomes 5.
			if (HasActualPrices() && actualPrices.ContainsKey(key))
			{
				kontagent.LogEvent("iap", "", "", "start", (long)Math.Round(actualPrices[key].Price));
			}
		}

		private void OnProductInformationReady()
		{
			List<ProductInfo> productsInfo = purchase.GetProductsInfo();

			// An empty product list keeps whatever table was already held, while a non-empty one
			// replaces it entirely.
			if (productsInfo.Count > 0)
			{
				actualPrices = new Dictionary<BankKey, ProductInfo>();
			}

			foreach (ProductInfo info in productsInfo)
			{
				// A product id unknown to the product settings is logged and skipped, and two ids
				// that map to the same key make Add throw.
				BankKey? key = productSettings.GetBankKeyByProductId(info.ProductId);
				if (key != null)
				{
					actualPrices.Add((BankKey)key, info);
				}
				else
				{
					Log.Error("There is no bankSettings for productId" + info.ProductId);
				}
			}
		}

		private void OnPurchaseComplete(PurchaseInfo purchaseInfo)
		{
			BankKey? bankKey = productSettings.GetBankKeyByProductId(purchaseInfo.ProductId);

			if (bankKey != null)
			{
				string purchaseResult = (purchaseInfo.Succeed == false) ? "fail" : "complete";

				if (HasActualPrices() && actualPrices.ContainsKey((BankKey)bankKey))
				{
					kontagent.LogEvent("iap", "", purchaseResult, "end", (long)Math.Round(actualPrices[(BankKey)bankKey].Price),
						purchaseInfo.ProductId);
				}
			}

			if (purchaseInfo.Succeed == true)
			{
				IsActive = true;

				if (bankKey != null) // was found
				{
					eventReporter.LogEvent(GameEvent.IAPEvent, new IAPEventInfo
					{
						productId = purchaseInfo.ProductId
					});

					// Life-category keys add lives through the lives controller; every other key
					// is treated as a diamond lot.
					if (bankSettings.IsMaxLifeCategory((BankKey)bankKey))
					{
						var lifeMaxItem = bankSettings.GetLifeLot((BankKey)bankKey);
						var realLivesToAdd = lifeMaxItem.realLifeAdded;
						livesController.AddAdditionalLife(realLivesToAdd, lifeMaxItem.key.ToString());
					}
					else
					{
						var diamondItem = bankSettings.GetDiamondLot((BankKey)bankKey);
						int realDiamondsNumber = diamondItem.realDiamondsNumber;

						userController.AddDiamonds(realDiamondsNumber, "bank", purchaseInfo.ProductId, true);
					}

					// Saved only after a reward has been granted for a recognised product.
					storage.Save(true);
				}
				else
				{
					Log.Error("Item with productId {0} was not found in bank settings!", purchaseInfo.ProductId);
				}
			}
			else
			{
				string systemWindowType = "purchase_failed";
				// A cancellation gets its own window; any other failure shows the generic purchase
				// failure window.
				if (purchaseInfo.Canceled == true)
				{
					systemWindowType = "purchase_canceled";
				}

				this.uiManager.ShowSystemWindow(new UI.WindowOptions
				{
					Data = new SystemWindow.Data
					{
						type = systemWindowType
					}
				},
				TargetDialog.CURRENT);
			}

			if (onComplete != null)
			{
				onComplete(purchaseInfo.Succeed);
			}
		}

		public bool IsActive { get; private set; }

		public void Inactive()
		{
			IsActive = false;
		}
	}
}
