/*
 * The zone an outline belongs to, inside, water or outside, after None at zero.
 */
namespace ValroNex.Match3.Settings.Graphics
{
	public enum CellOutlineZone
	{
		None,
		Inside,
		Water,
		Outside,
	}
}
