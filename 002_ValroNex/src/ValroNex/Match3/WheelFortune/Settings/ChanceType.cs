/*
 * Kinds of wheel chance, Simple at zero as the default.
 */
namespace ValroNex.Match3.WheelFortune.Settings
{
	public enum ChanceType
	{
		Simple,
		Tutorial,
		NoLives
	}
}
