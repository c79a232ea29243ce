/*
 * Result codes for asset bundle loading, from NoError through several failure cases.
 */
namespace ValroNex.AssetBundles
{
    public enum AssetBundleError
    {
        NoError = 0,
        NoInternet = 1,
        InsufficientSpace = 2,
        PackedAssetsBroken = 3,
        Interrupted = 4,
    }
}
