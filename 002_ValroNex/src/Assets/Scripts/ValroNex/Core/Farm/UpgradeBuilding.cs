/*
 * An upgradable building that reports its shop lock status and upgrades through a call returning a
 * bool.
 */
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Shop;
using ValroNex.Farm.Info;
using ValroNex.Farm.Aggregator;
using ValroNex.Utils;

namespace ValroNex.Farm
{
	public interface UpgradeBuilding
	{
    ShopLockStatus LockStatus { get; }

    bool Upgrade();
	}
}
