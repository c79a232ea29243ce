using System.Linq;
using Opencoding.CommandHandlerSystem;
using ValroNex.Match3;
using ValroNex.Match3.FieldMechanics.CreateBonus;
using ValroNex.Match3.PossibleMoves;
using ValroNex.Tests.Match3View;
using Xunit;

namespace ValroNex.Tests.Match3Rules
{
    public class SwapRulesTests
    {
        // On level 1 (tutorial skipped from the console): a swap that lines nothing up goes back and costs no move;
        // one that lines up three costs a move, clears the line, and the chips falling and spawning fill the board again.
        [Fact]
        public void ASwapCountsOnlyWhenItMatchesAndTheBoardRefills()
        {
            using (var world = new Match3World())
            {
                var game = world.PlayPastTutorial();
                var state = world.Get<GameState>();
                var field = game.Field;
                var moves = state.Moves;

                Point from, to;
                Assert.True(Match3World.FindSwap(field, t => true, out from, out to));
                Point a, b;
                Assert.True(Match3World.FindSwap(field, t => true, out a, out b, (p, q) => !Match3World.Matches(field, p, q)));
                var types = new[] { field.Chips[a].Type, field.Chips[b].Type };
                world.Swap(game, a, b);
                Assert.Equal(moves, state.Moves);
                Assert.Equal(types, new[] { field.Chips[a].Type, field.Chips[b].Type });

                world.Swap(game, from, to);
                Assert.Equal(moves - 1, state.Moves);
                var full = true;
                field.Chips.ForEach((p, c) => full &= c.Exists);
                Assert.True(full, "the board was not refilled");
            }
        }

        // On a board set through the field's own chips, a swap that lines up four makes a line bonus along it, five a
        // colour bomb (which goes off when swapped), and a row crossing a column (L) an area bomb; their effects log no error.
        [Fact]
        public void MatchShapesMakeTheirBonuses()
        {
            using (var world = new Match3World())
            {
                var game = world.PlayPastTutorial();
                UnityEngine.Random.InitState(1); // chips spawned by the swaps follow a fixed seed: no cascade makes another bonus
                var errors = new Errors();
                var field = game.Field;
                var goal = world.Get<GameState>().SimpleGoal;
                var colours = new[] { ChipType.Orange, ChipType.Pink, ChipType.Blue, ChipType.Green, ChipType.Red }.OrderBy(t => t == goal.ChipType ? 1 : 0).ToArray();
                var marker = colours[4];
                System.Func<Point[], int> board = marked =>
                {
                    // rows alternate two colours, columns cycle four: no line of three and no move; the marker is the goal's
                    // colour, whose count starts again, so that no colour bomb wins the level
                    goal.IncrementCount(-goal.DoneCount);
                    field.Chips.ForEach((p, c) => { c.Type = marked.Contains(p) ? marker : colours[(p.x + 2 * p.y) % 4]; c.BonusType = ChipBonusType.None; });
                    return 0;
                };
                // the bonuses of a kind on the given cells (chips spawning meanwhile may line up elsewhere)
                System.Func<ChipBonusType, System.Func<Point, bool>, int> count = (bonus, at) => { var n = 0; field.Chips.ForEach((p, c) => n += c.BonusType == bonus && at(p) ? 1 : 0); return n; };

                board(new[] { new Point(3, 0), new Point(3, 1), new Point(3, 3), new Point(2, 2) });
                world.Swap(game, new Point(2, 2), new Point(3, 2));
                Assert.Equal(1, count(ChipBonusType.Horizontal, p => p.x == 3));

                board(new[] { new Point(5, 0), new Point(5, 1), new Point(5, 3), new Point(5, 4), new Point(4, 2) });
                world.Swap(game, new Point(4, 2), new Point(5, 2));
                Assert.Equal(1, count(ChipBonusType.ColorBomb, p => p.x == 5));
                var bomb = new Point(5, 0);
                field.Chips.ForEach((p, c) => bomb = c.BonusType == ChipBonusType.ColorBomb ? p : bomb);
                UnityEngine.Random.InitState(1); // again, just before the swap whose refill must not line up five
                world.Swap(game, bomb, new Point(bomb.x - 1, bomb.y)); // the colour bomb goes off
                Assert.Equal(0, count(ChipBonusType.ColorBomb, p => true));

                board(new[] { new Point(0, 6), new Point(1, 6), new Point(2, 4), new Point(2, 5), new Point(3, 6) });
                world.Swap(game, new Point(3, 6), new Point(2, 6));
                Assert.Equal(1, count(ChipBonusType.AOEStage1, p => p.x == 2 || p.y == 6));
                world.Wait(3f); // the bonuses' effects end
                errors.Dispose();
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // A board of four colours with no possible move (set through the field's own chips) after a swap that goes
        // back: the game shuffles it instead of losing; the same chips stand with no line and with a move.
        [Fact]
        public void ABoardWithNoMoveIsShuffled()
        {
            using (var world = new Match3World())
            {
                var game = world.PlayPastTutorial();
                var field = game.Field;
                var colours = new[] { ChipType.Orange, ChipType.Pink, ChipType.Blue, ChipType.Green };
                field.Chips.ForEach((p, c) => { c.Type = colours[(p.x + 2 * p.y) % 4]; c.BonusType = ChipBonusType.None; });
                System.Func<string> chips = () => { var l = new System.Collections.Generic.List<ChipType>(); field.Chips.ForEach((p, c) => l.Add(c.Type)); return string.Join(",", l.OrderBy(t => t)); };
                var before = chips();
                Assert.True(new PossibleMoveCalculator().FindBestSwap(field).IsEmpty);

                world.Swap(game, new Point(0, 0), new Point(1, 0));
                Assert.True(world.Run(() => game.IsFieldIdle && !new PossibleMoveCalculator().FindBestSwap(field).IsEmpty, 10f), "the board was not shuffled");
                Assert.Equal(before, chips());
                var grid = new MatchGrid(field);
                var lines = 0;
                field.Chips.ForEach((p, c) => lines += grid.MatchAt(p).IsEmpty ? 0 : 1);
                Assert.Equal(0, lines);
                Assert.Null(Match3World.Find<ValroNex.Match3.UI.Match3RetryWindow>());
            }
        }
    }
}
