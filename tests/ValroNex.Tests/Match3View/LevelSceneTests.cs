using System.Linq;
using Opencoding.CommandHandlerSystem;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ValroNex.Match3;
using ValroNex.Match3.UI;
using ValroNex.Match3.View;
using ValroNex.Saga;
using ValroNex.Tutorial;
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
        // the life it cost comes back, the saga moves on and the farm loads again; nothing logs an error on the way.
        [Fact]
        public void ReachingTheGoalWinsTheLevel()
        {
            using (var world = new Match3World())
            {
                var saga = world.Get<SagaInfo>();
                var lives = world.Get<Match3LivesController>();
                var livesBefore = lives.Lives;
                var barn = world.Get<ValroNex.Inventories.ResourceInventoryController>();
                var barnBefore = barn.GetAll().Sum(p => p.Value);
                var errors = new Errors();
                var game = world.PlayPastTutorial();
                var state = world.Get<GameState>();
                var goal = state.SimpleGoal.ChipType;
                state.Moves = 40; // a random board may give few swaps of the goal's colour
                for (var i = 0; i < 40 && !state.Finished; i++)
                {
                    Point from, to;
                    Assert.True(Match3World.FindSwap(game.Field, t => t == goal, out from, out to) || Match3World.FindSwap(game.Field, t => true, out from, out to));
                    world.Swap(game, from, to);
                }
                Assert.True(state.Win, "the goal was not reached: " + state.SimpleGoal.DoneCount + "/" + state.SimpleGoal.TotalCount);
                errors.Dispose();
                Assert.True(errors.List.Count == 0, errors.ToString());
                Assert.True(world.Run(() => SceneManager.GetActiveScene().name == "Farm", 120f), "the farm did not load after the win");
                Assert.Equal(2, saga.ProceedLevel);
                Assert.Equal(livesBefore, lives.Lives);
                // the level's order: its resources drop on the farm, fly to the feeder when gathered and are in the barn
                var terrain = Match3World.Find<ValroNex.Farm.Terrain.TerrainGrid>();
                Assert.True(world.Run(() => terrain.Resources.Count > 0, 10f), "the reward did not drop on the farm");
                Assert.True(barn.GetAll().Sum(p => p.Value) > barnBefore);
                Match3World.Find<ValroNex.Farm.FarmResourcesViewController>().GatherResources();
                Assert.True(world.Run(() => Match3World.Find<ValroNex.Farm.UI.AnimalResourceScreenView>() != null, 5f), "nothing flew to the feeder");
                Assert.True(world.Run(() => terrain.Resources.Count == 0, 10f));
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
                var game = world.PlayPastTutorial();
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

        // Level 1's tutorial as a player meets it: the first lesson lets only the swap it shows be made (3,4)<->(3,5),
        // which lines up three and costs a move; the goal popup then shows, a tap closes it and the board is free again.
        [Fact]
        public void Level1TutorialLetsOnlyItsSwapThenFreesTheBoard()
        {
            using (var world = new Match3World())
            {
                var game = world.Play(world.OpenLevelWindow());
                var input = Match3World.Find<Match3InputController>();
                Assert.True(world.Run(() => input.ProcessedPoints.Count == 2, 5f), "the first lesson did not start");
                var state = world.Get<GameState>();
                var moves = state.Moves;
                Point from, to;
                Assert.True(Match3World.FindSwap(game.Field, t => true, out from, out to, (a, b) => Match3World.Matches(game.Field, a, b) && !input.ProcessedPoints.Contains(a)));
                world.Swap(game, from, to);
                Assert.Equal(moves, state.Moves);

                world.Swap(game, new Point(3, 4), new Point(3, 5));
                Assert.Equal(moves - 1, state.Moves);
                var panel = Match3World.Find<FarmTutorialPanel>();
                var goalText = Strings.Get("tutorial_match3_and_goal_2");
                Assert.True(world.Run(() => panel.IsShowing && panel.GetComponentInChildren<UnityEngine.UI.Text>(true).text == goalText, 10f), "the goal popup did not show");
                Assert.True(Match3World.Find<ViewController>().SwapDenied);
                panel.OnPointerClick(new PointerEventData(null));
                Assert.False(panel.IsShowing);
                Assert.False(Match3World.Find<ViewController>().SwapDenied);

                Assert.True(Match3World.FindSwap(game.Field, t => true, out from, out to));
                world.Swap(game, from, to);
                Assert.Equal(moves - 2, state.Moves);
            }
        }
    }
}
