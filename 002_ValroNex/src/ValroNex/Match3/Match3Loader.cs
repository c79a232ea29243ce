/*
 * Loads a level either from settings, with the dialog off by default, or from full parameters.
 */
using ValroNex.Match3.Settings;

namespace ValroNex.Match3
{
	public interface Match3Loader
	{
		void LoadLevel(LevelSettings settings, bool showLevelDialog = false);
		void LoadLevel(Match3LevelParameters parameters);
	}
}
