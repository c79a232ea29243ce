/*
 * A slot gets its services injected in Awake, and its icon and count text through the child
 * lookups on the fields. Show fills the icon from the shop sprites and the count from the
 * inventory, and clears the selection. The count text changes only when Change is called, so it
 * must be called again after the stock changes.
 */
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Match3.Boosters.Info;

namespace ValroNex.Match3.Boosters.WindowBoosters
{
    // One slot of the booster bar: the booster's icon, its stock ("+" when none) and a selection mark.
    public class BoosterButton : BaseMonoBehaviour
    {
        [Dependency]
        protected BoosterShop boosterShop;
        [Dependency]
        protected BoosterInventary boosterInventary;

        [GetComponentInChildren(ChildName = "Icon")]
        private Image icon;
        [GetComponentInChildren(ChildName = "Count")]
        private Text count;
        [SerializeField]
        private GameObject selection;

        private void Awake()
        {
            BuildUp();
        }

        public void Bind(Action onClick)
        {
            // The bar binds its slots in its own Awake, before theirs.
            GetComponent<Button>().onClick.AddListener(() => onClick());
        }

        public void Show(BoosterType type)
        {
            gameObject.SetActive(true);
            icon.sprite = boosterShop.GetBoosterSprite(type);
            Change(type);
            Deselect();
        }

        public void Change(BoosterType type)
        {
            var amount = boosterInventary.GetBoosterCount(type);
            // Example: a stock of 3 shows "3", and a stock of 0 shows "+".
            count.text = amount > 0 ? amount.ToString() : "+";
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Select()
        {
            SetSelected(true);
        }

        public void Deselect()
        {
            SetSelected(false);
        }

        private void SetSelected(bool selected)
        {
            // The selection mark is optional.
            if (selection != null)
            {
                selection.SetActive(selected);
            }
        }
    }
}
