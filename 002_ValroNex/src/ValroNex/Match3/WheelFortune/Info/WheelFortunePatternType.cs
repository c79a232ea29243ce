/*
 * Wheel pattern kinds; Standart at zero is the only member and so the default.
 */
namespace ValroNex.Match3.WheelFortune.Info
{
	public enum WheelFortunePatternType
	{
		Standart = 0
	}
}
