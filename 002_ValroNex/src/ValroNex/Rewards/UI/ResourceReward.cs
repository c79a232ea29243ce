/*
 * Shows one resource and its count as a reward-box item. Initialize reads a ResourcePair, sets the
 * icon from ResourceIcons and fills the count text. It also keeps the resource, so Apply can
 * report it to the inventory together with a screen position, which OrderReward gives as the
 * Submit button position. Show and Hide only change the CanvasGroup alpha.
 */
using ValroNex.Inventories;
using ValroNex.UI;
using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Rewards.UI
{
    public class ResourceReward : BaseMonoBehaviour, RewardItem
    {
        [Dependency]
        protected ResourceIcons settings;
        [Dependency]
        protected ResourceInventoryController inventory;

        [GetComponent(ComponentLocation.Self)]
        private CanvasGroup group;

        [GetComponentInChildren(ChildName = "Icon")]
        private Image icon;

        [GetComponentInChildren(ChildName = "Count")]
        private StringsComponent count;

        /// <summary>
        /// Set only by Initialize; until then it holds the enum's default value.
        /// </summary>
        private Resource resource;

        void Awake()
        {
            BuildUp();
        }

        public void Initialize(object data)
        {
            var resPair = ((ResourcePair)data);
            icon.sprite = settings.GetSprite(resPair.resource);
            count.SetParameters(resPair.count);
            count.Fill();
            resource = resPair.resource;
        }

        public void Apply(Vector3 position)
        {
            // The position is passed to the inventory unchanged.
            inventory.NotifyOrder(resource, position);
        }

        public void Show()
        {
            group.alpha = 1;
        }

        public void Hide()
        {
            group.alpha = 0;
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
