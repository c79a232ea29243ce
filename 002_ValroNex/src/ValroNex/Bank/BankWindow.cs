/*
 * Builds the window from Data: one lot button for each lot the bank settings give for the current
 * price, plus life lots when the price is 0. Each lot is priced from the store when a price is
 * known. The first outcome, a purchase or a close, is reported once through OnComplete, and then
 * the window closes.
 */
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Common;
using ValroNex.UI;

namespace ValroNex.Bank
{
    /// <summary>
    /// The bank ("BankWindow") and the mini bank ("MiniBankWindow", the lots that cover a price): a button
    /// per lot asks the bank controller to buy it; the callback hears whether a purchase was made.
    /// </summary>
    public class BankWindow : WindowBehaviour
    {
        /// <summary>
        /// The caller fills this in. OnComplete is set only through ApplyCallback; if it isn't set,
        /// Finish reports the result to no one.
        /// </summary>
        public class Data
        {
            public BankControllerForPopup bankController;
            public int currentPrice;
            public Dictionary<BankKey, ProductInfo> prices;

            public Action<bool> OnComplete { get; private set; }

            public void ApplyCallback(Action<bool> onComplete)
            {
                OnComplete = onComplete;
            }
        }

        [Dependency]
        protected BankSettings bankSettings;

        [SerializeField]
        private Button lotTemplate;
        [SerializeField]
        private Button closeButton;

        private Data data;
        /// <summary>
        /// Makes OnComplete fire only once, even if a purchase succeeds and the close button is
        /// also pressed.
        /// </summary>
        private bool completed;

        public override void Initialize(object content)
        {
            data = (Data)content;
            // The template stays hidden, and each lot is a copy of it under the same parent.
            lotTemplate.gameObject.SetActive(false);

            foreach (var lot in bankSettings.GetRightLotsByPrice(data.currentPrice))
            {
                AddLot(lot.key, lot.defaultDiamondsNumber.ToString(), lot.defaultPrice);
            }

            // With a price of 0, life lots are added as well: one '+N' button for each key that
            // IsMaxLifeCategory accepts and that has a life lot.
            if (data.currentPrice == 0)
            {
                foreach (BankKey key in Enum.GetValues(typeof(BankKey)))
                {
                    var lifeLot = bankSettings.IsMaxLifeCategory(key) ? bankSettings.GetLifeLot(key) : null;
                    if (lifeLot != null)
                    {
                        AddLot(key, "+" + lifeLot.lifeAdded, lifeLot.defaultPrice);
                    }
                }
            }

            closeButton.onClick.AddListener(() => Finish(false));
        }

        private void AddLot(BankKey key, string amount, string defaultPrice)
        {
            ProductInfo product;
            // Uses the store's price string when prices is not null and holds the key; otherwise
            // it uses the default price from the settings.
            var price = data.prices != null && data.prices.TryGetValue(key, out product) ? product.PriceString : defaultPrice;

            var button = Instantiate(lotTemplate, lotTemplate.transform.parent);
            button.name = key.ToString();
            button.gameObject.SetActive(true);
            // For example, a lot of 100 diamonds priced "0.99" shows "100 - 0.99".
            button.GetComponentInChildren<Text>().text = amount + " - " + price;
            button.onClick.AddListener(() => data.bankController.RequestToBuy(key, success =>
            {
                // A failed purchase leaves the window open so the player can try again.
                if (success)
                {
                    Finish(true);
                }
            }));
        }

        private void Finish(bool success)
        {
            if (!completed)
            {
                completed = true;
                if (data.OnComplete != null)
                {
                    data.OnComplete(success);
                }
            }
            // Close runs every time, including after OnComplete has already fired.
            Close();
        }
    }
}
