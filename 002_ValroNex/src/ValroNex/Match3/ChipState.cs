/*
 * Chip motion states, mostly an action paired with its End marker, numbered from zero.
 */
namespace ValroNex.Match3
{
	public enum ChipState
	{
		Stop,
		Dismiss,
		DismissEnd,
		Fall,
		FallFinishingEnd,
		Move,
		MoveEnd,
		Shuffle,
		ShuffleEnd,
		PutIntoSpawn,
		PutIntoSpawnEnd,
		Create,
		CreateEnd,
		/// <summary>
		/// FallEnd jumps to 15, leaving 13 and 14 unused; the next three follow as 16 to 18, and
		/// PutTogether is 20.
		/// </summary>
		FallEnd = 15,
		FallFinishing,
		MoveOnRoad,
		MoveInRoadEnd,
		PutTogether = 20
	}
}
