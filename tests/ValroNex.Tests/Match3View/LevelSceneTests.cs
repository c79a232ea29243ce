using Opencoding.CommandHandlerSystem;
using UnityEngine.SceneManagement;
using ValroNex.Match3;
using ValroNex.Match3.UI;
using ValroNex.Match3.View;
using ValroNex.Saga;
using Xunit;

namespace ValroNex.Tests.Match3View
{
    public class LevelSceneTests
    {
        [Fact]
        public void LevelWindowPlayLoadsTheMatchSceneAndShowsTheBoard()
        {
            using (var world = new Match3World())
            {
                var game = world.Play(world.OpenLevelWindow());
                var view = Match3World.Find<ViewController>();
                Assert.True(view.AllAnimationsFinished);
            }
        }

        // Level 1 played by swaps of the goal's colour: the goal is reached, the final cascade runs, the level is won,
        // the life it cost comes back, the saga moves on and the farm loads again.
        [Fact]
        public void ReachingTheGoalWinsTheLevel()
        {
            using (var world = new Match3World())
            {
                var saga = world.Get<SagaInfo>();
                var lives = world.Get<Match3LivesController>();
                var livesBefore = lives.Lives;
                var game = world.Play(world.OpenLevelWindow());
                world.Wait(1f); // the tutorial of level 1 has shown its first step
                Assert.True(CommandHandlers.Execute("SkipTutorial"));
                var state = world.Get<GameState>();
                var goal = state.SimpleGoal.ChipType;
                for (var i = 0; i < 20 && !state.Finished; i++)
                {
                    Point from, to;
                    Assert.True(Match3World.FindSwap(game.Field, t => t == goal, out from, out to) || Match3World.FindSwap(game.Field, t => true, out from, out to));
                    world.Swap(game, from, to);
                }
                Assert.True(state.Win, "the goal was not reached: " + state.SimpleGoal.DoneCount + "/" + state.SimpleGoal.TotalCount);
                Assert.True(world.Run(() => SceneManager.GetActiveScene().name == "Farm", 120f), "the farm did not load after the win");
                Assert.Equal(2, saga.ProceedLevel);
                Assert.Equal(livesBefore, lives.Lives);
            }
        }

        // Level 1 down to its last move (set on the level's own state), then a swap of another colour than the goal's:
        // the moves are out, the play-on window opens and the life the level cost stays spent.
        [Fact]
        public void RunningOutOfMovesLosesTheLevel()
        {
            using (var world = new Match3World())
            {
                var lives = world.Get<Match3LivesController>();
                var livesBefore = lives.Lives;
                var game = world.Play(world.OpenLevelWindow());
                world.Wait(1f); // the tutorial of level 1 has shown its first step
                Assert.True(CommandHandlers.Execute("SkipTutorial"));
                var state = world.Get<GameState>();
                var goal = state.SimpleGoal.ChipType;
                state.Moves = 1;
                Point from, to;
                Assert.True(Match3World.FindSwap(game.Field, t => t != goal, out from, out to));
                world.Swap(game, from, to);
                Assert.True(state.Lose);
                Assert.True(world.Run(() => Match3World.Find<PlayOn>() != null, 10f), "Match3_PlayOn did not open");
                Assert.Equal(livesBefore - 1, lives.Lives);
            }
        }
    }
}
