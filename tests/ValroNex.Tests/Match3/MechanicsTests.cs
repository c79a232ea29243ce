using System;
using System.Collections.Generic;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using ValroNex.Match3;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.PossibleMoves;
using ValroNex.Match3.View;
using ValroNex.Tests.Match3View;
using Xunit;

namespace ValroNex.Tests.Match3Rules
{
    // Bonuses, boosters, the hint, the console and the board pieces: level 1, or level 90 whose data holds the pieces (a
    // stone, a crash tile, ice, a container, a wall, a portal, a drop item and its spot); the colours set on its own chips.
    public class MechanicsTests
    {
        private readonly Match3World world;
        private Match3GameController game;
        private Field field;
        private ChipType[] colours;
        private Errors errors;

        public MechanicsTests() { world = new Match3World(); }

        private void Start(Match3LevelWindow window = null, int level = 1)
        {
            game = world.PlayPastTutorial(window ?? world.OpenLevelWindow(level));
            errors = new Errors();
            field = game.Field;
            var goal = world.Get<GameState>().SimpleGoal.ChipType;
            colours = new[] { ChipType.Orange, ChipType.Pink, ChipType.Blue, ChipType.Green, ChipType.Red }.OrderBy(t => t == goal ? 1 : 0).ToArray();
        }

        // Rows alternate two colours, columns cycle four: no line of three and no move; the marked cells get the fifth
        // (the goal's). The goal's count starts again, so that the level goes on.
        private void Board(params Point[] marked)
        {
            var goal = world.Get<GameState>().SimpleGoal;
            goal.IncrementCount(-goal.DoneCount);
            field.Chips.ForEach((p, c) => { if (c.NonExist) return; c.Type = marked.Contains(p) ? colours[4] : colours[(p.x + 2 * p.y) % 4]; c.BonusType = ChipBonusType.None; });
        }

        // The pieces' effects ran on the board view without an error.
        private void NoErrors()
        {
            errors.Dispose();
            Assert.True(errors.List.Count == 0, errors.ToString());
        }

        private List<Chip> Chips(Func<Point, Chip, bool> which)
        {
            var list = new List<Chip>();
            field.Chips.ForEach((p, c) => { if (which(p, c)) list.Add(c); });
            return list;
        }

        // None of these chips is on the board any more.
        private bool Gone(List<Chip> chips)
        {
            return Chips((p, c) => chips.Contains(c)).Count == 0;
        }

        // Taps on cells once the board takes input, as the screen would send them, and waits for the board to settle.
        private void Tap(params Point[] cells)
        {
            Assert.True(world.Run(() => Match3World.Find<Match3InputController>().AllowedInput, 10f), "the board takes no input");
            foreach (var cell in cells)
                Match3World.Tap(cell);
            Settle();
        }

        private void Settle()
        {
            var idle = 0f;
            Assert.True(world.Run(() => (idle = game.IsFieldIdle ? idle + 0.05f : 0f) >= 0.5f, 30f), "the board did not settle");
        }

        // A line bonus in a match clears its row, an area bomb its square, a colour bomb swapped with a chip every chip of
        // that colour; an area bomb swapped with a line bonus clears a band three rows high and one three columns wide
        // (the two apart would reach neither row 1 nor row 3 whole).
        [Fact]
        public void BonusesExplodeTheirPatternsAndAPairCombines()
        {
            using (world)
            {
                Start();
                Board(new Point(3, 0), new Point(3, 1), new Point(2, 2));
                field.Chips[new Point(3, 0)].BonusType = ChipBonusType.Horizontal;
                var row = Chips((p, c) => (p.x == 3 && p.y != 2) || p == new Point(2, 2)); // the chip at (3, 2) goes up
                world.Swap(game, new Point(2, 2), new Point(3, 2));
                Assert.True(Gone(row), "the line bonus did not clear its row");

                Board(new Point(5, 3), new Point(5, 4), new Point(4, 5));
                field.Chips[new Point(5, 4)].BonusType = ChipBonusType.AOEStage1;
                var square = Chips((p, c) => Math.Abs(p.x - 5) <= 1 && Math.Abs(p.y - 4) <= 1);
                world.Swap(game, new Point(4, 5), new Point(5, 5));
                Assert.True(Gone(square), "the area bomb did not clear its square");

                Board();
                var bomb = field.Chips[new Point(6, 1)];
                bomb.Type = ChipType.ColorBomb;
                bomb.BonusType = ChipBonusType.ColorBomb;
                var colour = field.Chips[new Point(6, 2)].Type;
                var ofColour = Chips((p, c) => c.Type == colour);
                world.Swap(game, new Point(6, 2), new Point(6, 1));
                Assert.True(Gone(ofColour), "the colour bomb did not clear its colour");
                Assert.True(Gone(new List<Chip> { bomb }));

                Board();
                field.Chips[new Point(2, 3)].BonusType = ChipBonusType.AOEStage1;
                field.Chips[new Point(2, 4)].BonusType = ChipBonusType.Horizontal;
                var cross = Chips((p, c) => (p.x >= 1 && p.x <= 3) || p.y == 3 || p.y == 4);
                world.Swap(game, new Point(2, 3), new Point(2, 4));
                Assert.True(Gone(cross), "the area bomb and the line bonus did not clear three rows and columns");
                NoErrors();
            }
        }

        // Two colour bombs swapped together clear the whole board; the view shows their combination (and the dog's jump)
        // without an error or a missing pool or sound key.
        [Fact]
        public void TwoColourBombsClearTheBoard()
        {
            using (world)
            {
                Start();
                Board();
                foreach (var at in new[] { new Point(4, 3), new Point(4, 4) })
                {
                    field.Chips[at].Type = ChipType.ColorBomb;
                    field.Chips[at].BonusType = ChipBonusType.ColorBomb;
                }
                var all = Chips((p, c) => !c.NonExist);
                world.Swap(game, new Point(4, 3), new Point(4, 4));
                Assert.True(Gone(all), "two colour bombs did not clear the board");
                NoErrors();
            }
        }

        // A passive booster chosen in the level window is placed on the board at the start, which then takes input.
        [Fact]
        public void APassiveBoosterIsPlacedAtTheStart()
        {
            using (world)
            {
                world.Get<BoosterInventary>().AddBooster(BoosterType.PassiveColorBombs, 1, "test");
                var window = world.OpenLevelWindow();
                Match3World.Click(window.transform, "boosters/Booster3");
                Assert.Equal(new[] { BoosterType.PassiveColorBombs }, world.Match3.StartedLevel.SelectedBoosters);
                Start(window);
                Assert.True(world.Run(() => Chips((p, c) => c.BonusType == ChipBonusType.ColorBomb).Count == 1, 10f), "the passive colour bomb is not on the board");
                Settle();
                Assert.True(world.Run(() => Match3World.Find<Match3InputController>().AllowedInput, 10f), "the board takes no input");
                NoErrors();
            }
        }

        // The active boosters, chosen in the booster bar's slots and applied by a tap, are spent: delete chip removes the
        // chip, colour bomb puts a colour bomb in its place, swap chips swaps two chips that line nothing up, without
        // spending a move.
        [Fact]
        public void ActiveBoostersActOnTheBoardAndAreSpent()
        {
            using (world)
            {
                var inventary = world.Get<BoosterInventary>();
                foreach (var type in new[] { BoosterType.DeleteChip, BoosterType.ColorBomb, BoosterType.SwapChips })
                    inventary.AddBooster(type, 1, "test");
                Start();
                var slots = world.Match3.StartedLevel.CurrentStage.Boosters.ActiveBoosters.ToList();
                var input = Match3World.Find<Match3BoosterInputController>();
                var state = world.Get<GameState>();
                var moves = state.Moves;

                Board();
                var at = new Point(7, 7);
                var chip = field.Chips[at];
                input.BoosterClick(slots.IndexOf(BoosterType.DeleteChip));
                Tap(at);
                Assert.True(Gone(new List<Chip> { chip }), "delete chip left the chip");
                Assert.Equal(0, inventary.GetBoosterCount(BoosterType.DeleteChip));

                Board();
                at = new Point(7, 0);
                chip = field.Chips[at];
                input.BoosterClick(slots.IndexOf(BoosterType.ColorBomb));
                Tap(at);
                Assert.True(Gone(new List<Chip> { chip }), "colour bomb left the chip");
                Assert.Single(Chips((p, c) => c.BonusType == ChipBonusType.ColorBomb));
                Assert.Equal(0, inventary.GetBoosterCount(BoosterType.ColorBomb));

                Board();
                Point a = new Point(0, 0), b = new Point(0, 1);
                var pair = new[] { field.Chips[a], field.Chips[b] };
                input.BoosterClick(slots.IndexOf(BoosterType.SwapChips));
                Tap(a, b);
                Assert.Equal(new[] { pair[1], pair[0] }, new[] { field.Chips[a], field.Chips[b] });
                Assert.Equal(0, inventary.GetBoosterCount(BoosterType.SwapChips));
                Assert.Equal(moves, state.Moves);
                NoErrors();
            }
        }

        // The pieces of level 90 around a match of three in row 3: the stone beside the line breaks,
        // the crash tile under it is worn away, the ice round a matched chip breaks and the chip stays, a container under
        // the line is charged by a stage.
        [Fact]
        public void BlockersTilesBarriersAndContainersReactToAMatch()
        {
            using (world)
            {
                Start(level: 90); // the pieces stand in its data
                Board(new Point(3, 0), new Point(3, 1), new Point(2, 2));
                var stone = new Point(4, 1);
                var iced = field.Chips[new Point(3, 1)];
                var container = field.Cells[new Point(4, 2)];
                Assert.True(field.Cells[stone].HasBlocker && field.Cells[new Point(3, 0)].HasTile && iced.HasBarrier && container.HasContainer);
                world.Swap(game, new Point(2, 2), new Point(3, 2));
                Assert.False(field.Cells[stone].HasBlocker, "the stone did not break");
                Assert.False(field.Cells[new Point(3, 0)].HasTile, "the crash tile was not worn away");
                Assert.False(iced.HasBarrier, "the ice did not break");
                Assert.Single(Chips((p, c) => c == iced)); // it falls into the stone's cell
                Assert.Equal(2, container.ContainerStage); // charged one stage of three
                NoErrors();
            }
        }

        // A wall between two cells refuses a swap across it, even one that would line up three, and spends no move; a
        // line bonus exploding along it breaks it.
        [Fact]
        public void AWallStopsASwapAcrossItAndALineBonusBreaksIt()
        {
            using (world)
            {
                Start(level: 90); // the wall stands in its data
                var wall = field.Obstacles.Single();
                var moves = world.Get<GameState>().Moves;
                Board(new Point(6, 4), new Point(6, 5), new Point(5, 6), new Point(0, 0), new Point(0, 1), new Point(1, 2)); // one move beside, or the board shuffles
                var before = Chips((p, c) => true);
                game.TrySwap(new Point(5, 6), new Point(6, 6));
                Settle();
                Assert.Equal(before, Chips((p, c) => true));
                Assert.Equal(moves, world.Get<GameState>().Moves);

                Board(new Point(0, 4), new Point(0, 5), new Point(1, 6));
                field.Chips[new Point(1, 6)].BonusType = ChipBonusType.Vertical;
                world.Swap(game, new Point(1, 6), new Point(0, 6));
                Assert.True(wall.IsBroken, "the wall did not break");
                NoErrors();
            }
        }

        // A chip standing in a portal's entrance goes to its exit, below a hole, once the exit's chip is matched away.
        [Fact]
        public void AChipGoesThroughAPortal()
        {
            using (world)
            {
                Start(level: 90); // the portal stands in its data
                Board(new Point(5, 5), new Point(5, 6), new Point(6, 7));
                var chip = field.Chips[new Point(3, 7)];
                world.Swap(game, new Point(6, 7), new Point(5, 7));
                Assert.Equal(chip, field.Chips[new Point(5, 7)]);
                NoErrors();
            }
        }

        // The level's drop item comes out of its spawner after the first move, falls down its column and leaves the board
        // through the drop spot at the bottom.
        [Fact]
        public void ADropItemFallsToItsDropSpotAndLeaves()
        {
            using (world)
            {
                Start(level: 90); // the drop item and its spot stand in its data
                Board(new Point(0, 1), new Point(0, 2), new Point(1, 3));
                field.Chips[new Point(1, 3)].BonusType = ChipBonusType.Vertical; // clears column 3 below the spawner
                var seen = false;
                Func<bool> dropItem = () => Chips((p, c) => c.IsDropItem).Count > 0;
                game.TrySwap(new Point(1, 3), new Point(0, 3));
                Assert.True(world.Run(() => (seen |= dropItem()) && !dropItem() && game.IsFieldIdle, 30f), seen ? "the drop item did not leave" : "no drop item came");
                NoErrors();
            }
        }

        // A board whose one move lines up the marked chips: after a swap the idle board looks for a move, finds that one
        // (the chips shown by the hint), and does not shuffle.
        [Fact]
        public void TheIdleBoardFindsThePossibleMoveForTheHint()
        {
            using (world)
            {
                Start();
                var marked = new[] { new Point(3, 0), new Point(3, 1), new Point(2, 2) };
                Board(marked);
                var before = Chips((p, c) => true);
                var cascades = 0;
                game.OnCascadeFinished += () => cascades++;
                world.Swap(game, new Point(7, 0), new Point(7, 1)); // lines nothing up: goes back
                Assert.True(cascades > 0, "the idle board did not look for a move");
                Assert.Equal(before, Chips((p, c) => true));
                var move = world.Get<PossibleMoveCalculator>().FindBestSwap(field);
                Assert.Equal(marked.OrderBy(p => p.y), move.Points.OrderBy(p => p.y));
                NoErrors();
            }
        }

        // From the farm, the console loads the match scene, swaps two chips that line up three, and shuffles; the log
        // shows the swap, the match and the shuffle's result.
        [Fact]
        public void ConsoleLoadsTheMatchSceneSwapsAndShuffles()
        {
            using (world)
            {
                var log = new List<string>();
                Application.LogCallback onLog = (text, trace, type) => log.Add(text);
                Application.logMessageReceived += onLog;
                try
                {
                    Assert.True(CommandHandlers.Execute("LoadScene Match"));
                    Assert.True(world.Run(() => Match3World.Find<Match3GameController>() != null && Match3World.Find<Match3GameController>().Field != null, 30f));
                    game = Match3World.Find<Match3GameController>();
                    Settle();
                    Point from, to;
                    Assert.True(Match3World.FindSwap(game.Field, t => true, out from, out to));
                    Assert.True(CommandHandlers.Execute(string.Format("TrySwap {0} {1} {2} {3}", from.x, from.y, to.x, to.y)));
                    Settle();
                    Assert.Contains(log, l => l.Contains("[FIELD MOD] Swap"));
                    Assert.Contains(log, l => l.Contains("[FIELD MOD] DeleteMatchLine"));
                    Assert.True(CommandHandlers.Execute("Shuffle"));
                    Assert.Contains("Shuffle: Success", log);
                }
                finally
                {
                    Application.logMessageReceived -= onLog;
                }
            }
        }
    }
}
