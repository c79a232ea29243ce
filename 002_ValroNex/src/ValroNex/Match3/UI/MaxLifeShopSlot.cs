/*
 * One shop slot that shows a heart count prefixed with "+" and a price. Pressing its button raises
 * Clicked with the slot's bank key.
 */
using System;
using ValroNex.Bank;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class MaxLifeShopSlot : BaseMonoBehaviour
    {
        [SerializeField]
        private BankKey key;
        [SerializeField]
        private Text heartsCount;
        [SerializeField]
        private Text lifePrice;
        [SerializeField]
        private Button buyButton;

        public BankKey Key { get { return key; } }
        
        /// <summary>
        /// The empty default delegate lets OnClick raise the event without any subscribers.
        /// </summary>
        public event Action<BankKey> Clicked = delegate { };

        public void SetData(int heart, string price)
        {
            heartsCount.text = "+" + heart;
            lifePrice.text = price;            
            // Old listeners are removed first, so repeated SetData calls do not make one press
            // raise Clicked several times.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            Clicked(key);
        }
    }
}
