/*
 * Crash tile kinds: none as the default, a plain tile, or honey.
 */
namespace ValroNex.Match3
{
	public enum CrashTileType
	{
		None,
		Tile,
		Honey,
	}
}
