/*
 * Binds one bank offer to its row: Init stores the BankKey, writes the price and diamond count
 * into child texts and wires the buy button, which raises Clicked with the stored key.
 */
using ValroNex.Bank;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class BankItem : BaseMonoBehaviour
    {
        #pragma warning disable 649

        [SerializeField] private BankKey key;

        [GetComponentInChildren(ChildName = "CountMoney")] private Text moneyText;
        [GetComponentInChildren(ChildName = "CountDiamond")] private Text diamondText;
        [GetComponentInChildren(ChildName = "BuyButton")] private Button button;

        public BankKey Key {
            get { return key; }
        }

        /// <summary>
        /// Starts with an empty handler so raising it with no subscribers does not throw.
        /// </summary>
        public event Action<BankKey> Clicked = delegate {};

        #pragma warning restore 649

        public void Init(BankKey key, string price, int itemNumber, int defaultItemNumber)
        {
            BuildUp();
            this.key = key;

            moneyText.text = string.Format("{0}", price);
            
            diamondText.text = itemNumber.ToString();

            // Clearing first keeps repeated Init calls from stacking handlers and firing Clicked
            // more than once per click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            Clicked(key);
        }
    }
}
