/*
 * Displays one shop animal's price in a window and lets the player buy it or step to a
 * neighbouring animal. The arrow buttons call the list handler, which answers through UpdateData
 * with new AnimalData. The window then replaces its Animal and price text. A purchase closes the
 * window only when it succeeds, and closing unsubscribes from the handler.
 */
using System;
using ValroNex.Farm.Info;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;
using ShopAnimal = ValroNex.Farm.Shop.BaseShopController.ShopAnimal;

namespace ValroNex.Farm.UI
{
    /// <summary>Window with the details of an animal on sale: scroll through the shop's animals, buy one.</summary>
    public class ShopDetailsWindow : WindowBehaviour
    {
        /// <summary>
        /// Supplied inside AnimalData; the window only calls ScrollLeft and ScrollRight and shows
        /// whatever UpdateData sends.
        /// </summary>
        public interface ListHandler
        {
            event Action<object> UpdateData;
            bool CanScrollLeft { get; }
            bool CanScrollRight { get; }
            void ScrollLeft();
            void ScrollRight();
        }

        public class AnimalData
        {
            public AnimalType type;
            public ListHandler listHandler;
            public ShopAnimal shopItem;
            /// <summary>
            /// Position of the animal in the shop list.
            /// </summary>
            public int index;
        }

        [SerializeField] private Text priceText;
        [SerializeField] private Button buyButton;
        [SerializeField] private Button leftButton;
        [SerializeField] private Button rightButton;

        public AnimalData Animal { get; private set; }

        public override void Initialize(object data)
        {
            base.Initialize(data);
            // Show runs before the subscription below, because the subscription reads
            // Animal.listHandler, which Show sets.
            Show((AnimalData)data);
            Animal.listHandler.UpdateData += OnUpdateData;
            if (buyButton != null)
            {
                buyButton.onClick.AddListener(Buy);
            }
            if (leftButton != null)
            {
                // Animal is read at click time, so after a scroll the handler of the newly shown
                // data is called.
                leftButton.onClick.AddListener(() => Animal.listHandler.ScrollLeft());
            }
            if (rightButton != null)
            {
                rightButton.onClick.AddListener(() => Animal.listHandler.ScrollRight());
            }
        }

        private void OnUpdateData(object data)
        {
            // The payload must be AnimalData; any other type makes the cast throw.
            Show((AnimalData)data);
        }

        private void Show(AnimalData data)
        {
            Animal = data;
            if (priceText != null)
            {
                priceText.text = data.shopItem.Price.ToString();
            }
        }

        public void Buy()
        {
            if (Animal.shopItem.TryBuy())
            {
                // On a refused purchase, for example a lock or too few horseshoes, the window
                // stays open.
                Close();
            }
        }

        protected override void DoClose()
        {
            // Unsubscribes before the base close so the handler stops sending data to a closed
            // window.
            Animal.listHandler.UpdateData -= OnUpdateData;
            base.DoClose();
        }
    }
}
