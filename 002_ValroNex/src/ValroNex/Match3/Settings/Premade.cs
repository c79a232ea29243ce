/*
 * A level's premade content: first spawning chips, drop items, hidden objects and special chips as
 * read-only arrays, getters for obstacles, surprise box, period spawn and move timer settings, and
 * a wind flag.
 */
using ValroNex.Match3.PositionMechanics.HiddenObjects;
using ValroNex.Utils;

namespace ValroNex.Match3.Settings
{
	public interface Premade
	{
		ReadOnlyArray<Chip> FirstSpawningChips { get; }
		ReadOnlyArray<DropItem> DropItems { get; }
		ReadOnlyArray<HiddenObjectSettings> HiddenObjects { get; }
		ReadOnlyArray<SpecialChip> SpecialChips { get; }
		/// <summary>
		/// GetObstacles returns a plain array, unlike the read-only arrays above.
		/// </summary>
		Obstacle[] GetObstacles();
		SurpriseBoxSettings GetSurpriseBoxSettings();
		PeriodSpawnSettings GetPeriodSpawnSettings();
		bool AffectedByWind { get; }
		MoveTimerConfig GetMoveTimerConfig();
	}
}
