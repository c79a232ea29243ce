/*
 * Forwards analytics to GameReporter. LogEvent turns the optional parameters object into JSON and
 * passes it along with the category, value, type, name and action; LogPlacement passes a placement
 * key as a custom placement.
 */
using Discord;
using ValroNex.Common.Lorvoza;
using UnityDI;

namespace ValroNex.Common
{
    /// <summary>
    /// Analytics behind Kontagent and PlacementIntegrator: hands events and placements on to the publisher's reporting.
    /// </summary>
    [InjectableObject(InjectableScope.CrossSceneSingleton, new[] { typeof(Kontagent), typeof(PlacementIntegrator) }, null)]
    public class KontagentIntegrator : Kontagent, PlacementIntegrator
    {
        // Placement keys for LogPlacement.
        public const string Placement_GameLaunched = "game_launched";
        public const string Placement_GameResumed = "game_resumed";
        public const string Placement_LevelFail = "level_fail";
        public const string Placement_LevelQuit = "level_quit";
        public const string Placement_LivesZero = "lives_zero";
        public const string Placement_BoostersMenuOpen = "boosters_menu_open";
        public const string Placement_BoostersMenuClosed = "boosters_menu_closed";
        public const string Placement_OptionsOpen = "options_open";
        public const string Placement_TutorialComplete = "tutorial_complete";
        public const string Placement_DailyTaskOpen = "daily_task_open";
        public const string Placement_DailyBonus = "daily_bonus";

        [Dependency]
        protected GameReporter gameReporter;

        public void LogEvent(string category, string type, string name, string action, long value = 0, object parameters = null)
        {
            // With no parameters, details is an empty string, not the JSON text null.
            var details = parameters == null ? string.Empty : Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
            // The third argument is always 0, and value defaults to 0 when left out.
            gameReporter.LogEvent(category, value, 0, type, name, action, details);
        }

        public void LogPlacement(string key)
        {
            gameReporter.LogCustomPlacement(key);
        }
    }
}
