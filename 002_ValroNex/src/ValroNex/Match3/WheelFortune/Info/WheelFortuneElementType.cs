/*
 * Wheel segment kinds with fixed values, Lose at zero.
 */
namespace ValroNex.Match3.WheelFortune.Info
{
	public enum WheelFortuneElementType
	{
		Lose = 0,
		Move = 1,
		Heart = 2,
		Diamond = 3
	}
}
