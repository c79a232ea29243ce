/*
 * Declares an empty class with no members.
 */
namespace ValroNex.AssetBundles
{
	public class AssetBundlesGroupChange
	{
	}
}
