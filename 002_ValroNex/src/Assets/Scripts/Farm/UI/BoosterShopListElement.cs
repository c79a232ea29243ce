/*
 * Drives one row of the booster shop. Init sets the icon, the description, the buy callback and
 * the guard that decides whether buying is allowed. SetActiveData then shows the owned count and
 * the price, while SetInactiveData shows an unlock-level message and greys the icon. Buy invokes
 * the callback only when the guard returns true.
 */
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace  ValroNex.Farm.UI
{ 
    public class BoosterShopListElement: BaseMonoBehaviour
    {
        [SerializeField]
        private Image iconBooster;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private GameObject objActive, objInactive;
        [SerializeField]
        private GameObject diamondIcon;
        [SerializeField]
        private Text boosterCount;
        [SerializeField]
        private Text boosterPrice;
        [SerializeField]
        private TextInitializer inactiveMessage;
        [SerializeField]
        private Material materialGray;

        private Action OnBuy;
        private Func<bool> canBuy;

        public void Init(Sprite icon, string description, Action buy, Func<bool> canBuy)
        {
            iconBooster.sprite = icon;
            descriptionText.text = description;
            OnBuy = buy;
            this.canBuy = canBuy;
        }

        public void SetActiveData(int count, int price)
        {
            objActive.SetActive(true);
            objInactive.SetActive(false);
            
            boosterCount.text = "x" + count;
            
            // A price of zero shows the text Free and hides the diamond icon; any other price
            // shows the number next to the icon.
            if(price == 0)
            {
                boosterPrice.text = "Free";
                diamondIcon.gameObject.SetActive(false);
            } else
            {
                diamondIcon.gameObject.SetActive(true);
                boosterPrice.text = price.ToString();
            }
            
            // Clearing the material undoes the grey material that SetInactiveData may have
            // applied.
            iconBooster.material = null;
        }

        public void SetInactiveData(int level_unlock)
        {
            objActive.SetActive(false);
            objInactive.SetActive(true);
            inactiveMessage.SetParameters(level_unlock);
            inactiveMessage.Fill();
            iconBooster.material = materialGray;
        }

        private bool CheckBuyAbility()
        {
            // A missing guard counts as not buyable, so Buy does nothing until Init supplies one.
            return (canBuy != null) && canBuy();
        }

        public void Buy()
        {
            if(CheckBuyAbility() && OnBuy != null)
            {
                OnBuy();
            }
        }
    }
}
