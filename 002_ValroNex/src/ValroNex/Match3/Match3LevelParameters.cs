/*
 * Arguments for Match3Controller.LoadLevel; without settings, the level's asset is loaded by
 * index.
 */
using ValroNex.Match3.Settings;

namespace ValroNex.Match3
{
	public class Match3LevelParameters
	{
		public LevelSettings settings;
		public int index = 1;
		public LevelType type = LevelType.Default;
		public bool showLevelDialog;
	}
}
