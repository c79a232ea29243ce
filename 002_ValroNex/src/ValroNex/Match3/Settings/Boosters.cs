/*
 * A level's passive and active boosters as read-only arrays of BoosterType.
 */
using ValroNex.Match3.Boosters.Info;
using ValroNex.Utils;

namespace ValroNex.Match3.Settings
{
	public interface Boosters
	{
		ReadOnlyArray<BoosterType> PassiveBoosters { get; }
		ReadOnlyArray<BoosterType> ActiveBoosters { get; }
	}
}
