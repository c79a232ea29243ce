/*
 * Concrete shop panel that hands the injected scene services to the base panel's abstract members.
 * It marks openings with shop_opened. After a hide it restores the bottom buttons of the top farm
 * panel.
 */
using Discord;
using UnityDI;
using ValroNex.Farm.Shop;
using ValroNex.Triggers;

namespace ValroNex.Farm.UI
{
    [InjectableSceneObject]
    public class ShopPanel : BaseShopPanel
    {
        [Dependency]
        protected NewShopItemsInfo newShopItemsHandler;
        [Dependency]
        protected ShopItemsInfo shopListItems;
        [Dependency]
        protected BuyingHandler buyingHandler;
        [Dependency]
        protected ShopBehaviour shopBehaviour;
        [Dependency]
        protected Reference<FarmPanel> topPanel;

        protected override BaseNewShopItemsInfo NewShopListItems { get { return newShopItemsHandler; } }

        protected override BaseShopItemsInfo ShopItemsInfo { get { return shopListItems; } }

        protected override BaseBuyingHandler BuyingHandler { get { return buyingHandler; } }

        protected override BaseShopBehaviour ShopBehaviour { get { return shopBehaviour; } }

        protected override TriggerEvents OpenEvent { get { return TriggerEvents.shop_opened; } }

        protected override void RestoreInterface()
        {
            topPanel.Value.ShowBottomButtons();
        }
    }
}
