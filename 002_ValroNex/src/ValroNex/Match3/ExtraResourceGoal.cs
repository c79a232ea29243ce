/*
 * ResourceGoal subtype that adds nothing; its constructor only passes the Settings on to the base.
 */
using ValroNex.Wishes;

namespace ValroNex.Match3
{
	public class ExtraResourceGoal : ResourceGoal 
	{
		public ExtraResourceGoal(Settings settings) : base(settings)
		{
			
		}
	}
}
