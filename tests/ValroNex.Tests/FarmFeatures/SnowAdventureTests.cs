/*
 * Drives a headless player through the farm's snow adventure event. A farm world has its server
 * time pinned to a moment inside the event. From there the tests open the event panel, load the
 * event's scene and start its next level, then check how event lives and leaving a level behave.
 * Helpers fetch event-scoped dependencies through a small holder, find open windows by name
 * prefix, and poll until a scene is active with no load in progress. OpenEventLevel expects the
 * world to sit in the farm scene first.
 */
using System;
using System.Linq;
using Discord;
using UnityEngine.SceneManagement;
using ValroNex.Events.UI;
using ValroNex.Events.SnowAdventure;
using ValroNex.Match3;
using ValroNex.Match3.Settings;
using ValroNex.Tests.Farm;
using ValroNex.Tests.Match3View;
using ValroNex.UI;
using ValroNex.User;
using Xunit;

namespace ValroNex.Tests.FarmFeatures
{
    // The snow adventure's levels, entered from the farm while the event runs.
    [Collection("HeadlessPlayer")]
    public class SnowAdventureTests
    {
        /// <summary>
        /// Holder whose field Core.BuildUp fills with the T registered under the event scene's
        /// name. The first test shows the event's IMatch3Lives is separate from the main
        /// Match3LivesController.
        /// </summary>
        private class EventDep<T>
        {
            [UnityDI.Dependency(SnowAdventureProgress.SceneName)] public T value;
        }

        private static T Event<T>() { var d = new EventDep<T>(); Core.BuildUp(d); return d.value; }

        private static WindowBehaviour Dialog(string name)
        {
            // Matches by prefix, so a window whose instance name carries a suffix still counts.
            // Returns null when no such window is open.
            return UnityEngine.Object.FindObjectsOfType<WindowBehaviour>().FirstOrDefault(w => w.name.StartsWith(name));
        }

        private static FarmWorld DuringTheEvent()
        {
            // Fixes the server time at a moment these tests treat as inside the event, so the farm
            // shows the event panel.
            return new FarmWorld(w => FarmJobTests.ServerTime(w, new DateTime(2026, 12, 20, 12, 0, 0, DateTimeKind.Utc)));
        }

        // The farm panel's way into the event, then the event's scene and the level window of its next level.
        private static Match3LevelWindow OpenEventLevel(FarmWorld world)
        {
            Assert.True(InScene(world, "Farm"));
            var panel = UnityEngine.Object.FindObjectOfType<GoToEventPanelBehaviour>();
            Assert.True(world.Run(() => panel.IsActive, 2f), "the event panel is not shown");
            Match3World.Click(panel.transform, "Content");
            Assert.True(InScene(world, SnowAdventureProgress.SceneName));
            Event<EventProgress>().StartLevel();
            Assert.True(world.Run(() => Dialog("Match3LevelWindow") != null, 5f), "Match3LevelWindow did not open");
            return (Match3LevelWindow)Dialog("Match3LevelWindow");
        }

        private static bool InScene(FarmWorld world, string name)
        {
            var loader = world.Get<ValroNex.SceneLoading.SceneLoader>();
            // The scene name alone is not enough: it also waits until the loader reports no load
            // under way, for at most 10 seconds.
            return world.Run(() => SceneManager.GetActiveScene().name == name && !loader.IsAnySceneLoadingRightNow, 10f);
        }

        [Fact]
        public void EventLevelSpendsAnEventLife_WithoutOneTheEventsNoLivesDialogSellsOne()
        {
            using (var world = DuringTheEvent())
            {
                var lives = Event<IMatch3Lives>();
                var main = world.Get<Match3LivesController>();
                var user = world.Get<UserController>();
                var mainLives = main.Lives;
                var window = OpenEventLevel(world);
                // Set only after the window is open, so that pressing play meets zero event lives
                // and must offer the no-lives dialog.
                lives.Lives = 0;

                Match3World.Click(window.transform, "playButton");
                Assert.True(world.Run(() => Dialog("Match3_NoLives") != null, 2f), "Match3_NoLives did not open ");
                Assert.Equal(SnowAdventureProgress.SceneName, SceneManager.GetActiveScene().name);
                // Grants exactly the diamond price of one life refill, so Buy can pay for it.
                user.AddDiamonds(world.Get<Match3Settings>().GetLiveRefillPrice(1), "test");
                Match3World.Click(Dialog("Match3_NoLives").transform, "Buy");
                // A condition that never holds just lets the world run for half a second, so the
                // purchase lands.
                world.Run(() => false, 0.5f);
                Assert.Equal(1, lives.Lives);

                Match3World.Click(window.transform, "playButton");
                Assert.True(InScene(world, "Match"));
                Assert.Equal(0, lives.Lives);
                // Starting the level spent the bought event life (1 to 0) and left the main lives
                // untouched.
                Assert.Equal(mainLives, main.Lives);
            }
        }

        [Fact]
        public void LeavingAnEventLevelAsksFirst_ConfirmingRollsBackToTheStagesCheckpoint()
        {
            using (var world = DuringTheEvent())
            {
                var progress = Event<EventProgress>();
                // Starting at level 2 gives the stage a lower checkpoint, and the rollback below
                // lands on level 1.
                progress.SetProgress(2);
                Match3World.Click(OpenEventLevel(world).transform, "playButton");
                Assert.True(world.Run(() => SceneManager.GetActiveScene().name == "Match" && UnityEngine.Object.FindObjectOfType<Match3GameController>() != null, 30f));
                var game = UnityEngine.Object.FindObjectOfType<Match3GameController>();
                Assert.True(world.Run(() => game.Field != null && game.IsFieldIdle, 30f));
                Point from, to;
                Assert.True(Match3World.FindSwap(game.Field, type => true, out from, out to));
                // One real swap puts the level in progress, which is what makes the exit button
                // ask before leaving.
                game.TrySwap(from, to);
                world.Run(() => game.IsFieldIdle, 10f);
                world.Run(() => false, 2f);
                var exit = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == "ButtonExit");

                exit.onClick.Invoke();
                Assert.True(world.Run(() => Dialog("EventProgressRollback") != null, 5f), "EventProgressRollback did not open");
                Match3World.Click(Dialog("EventProgressRollback").transform, "Continue");
                world.Run(() => false, 0.5f);
                Assert.Null(Dialog("EventProgressRollback"));
                // Continue closes the dialog and keeps the level at 2.
                Assert.Equal(2, progress.Level);

                exit.onClick.Invoke();
                Assert.True(world.Run(() => Dialog("EventProgressRollback") != null, 5f), "EventProgressRollback did not open again");
                Match3World.Click(Dialog("EventProgressRollback").transform, "Rollback");
                world.Run(() => false, 0.5f);
                Assert.Equal(1, progress.Level);
                // After the rollback the match controller counts one attempt, and the player is
                // returned to the event scene.
                Assert.Equal(1, world.Get<IMatch3Controller>().Attempts);
                Assert.True(InScene(world, SnowAdventureProgress.SceneName));
            }
        }
    }
}
