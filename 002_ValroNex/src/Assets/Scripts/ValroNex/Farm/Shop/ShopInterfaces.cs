/*
 * Gives each base shop interface a shop-specific name without adding members, so the controller
 * can be injected under these names. It also adds extension methods that test a ShopLockStatus for
 * one flag group with a bitwise AND.
 */
namespace ValroNex.Farm.Shop
{
    public interface ShopItemsInfo : BaseShopItemsInfo
    {
    }

    public interface NewShopItemsInfo : BaseNewShopItemsInfo
    {
    }

    public interface BuyingHandler : BaseBuyingHandler
    {
    }

    public interface ShopBehaviour : BaseShopBehaviour
    {
    }

    public interface NotifiedAnimalsHandler : BaseNotifiedAnimalsHandler
    {
    }

    public static class ShopLockStatusExtensions
    {
        public static bool HardLocked(this ShopLockStatus status)
        {
            // True when any bit of the HardLocked mask is set, not only when all of them are.
            return (status & ShopLockStatus.HardLocked) != 0;
        }

        public static bool NotEnoughPlace(this ShopLockStatus status)
        {
            return (status & ShopLockStatus.NotEnoughPlace) != 0;
        }

        public static bool NotEnoughMoney(this ShopLockStatus status)
        {
            return (status & ShopLockStatus.NotEnoughMoney) != 0;
        }
    }
}
