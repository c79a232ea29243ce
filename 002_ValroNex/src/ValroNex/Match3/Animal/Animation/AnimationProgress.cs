/*
 * Animation phases numbered from zero: none, begin, loop and end.
 */
namespace ValroNex.Match3.Animal.Animation
{
	public enum AnimationProgress
	{
		None,
		Begin,
		Loop,
		End
	}
}
