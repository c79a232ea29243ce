/*
 * Outline pieces for a cell edge, with None as the zero default.
 */
namespace ValroNex.Match3.Settings.Graphics
{
	public enum CellOutlineType
	{
		None,
		AngleToSide,
		OuterToSide,
		OuterToAngle,
		Side,
		Angle,
		Outer,
	}
}
