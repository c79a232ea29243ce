using System;
using Discord;
using UnityEngine;
using ValroNex.Match3;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.View;
using ValroNex.Triggers;
using ValroNex.Tutorial;
using Xunit;

namespace ValroNex.Tests.Match3View
{
    // The match-3 lessons, each in its own level: from level 4 on, and the booster lessons on their buttons.
    public class LessonTests
    {
        private static bool ShowsText(FarmTutorialPanel panel, string key)
        {
            return panel.IsShowing && panel.GetComponentInChildren<UnityEngine.UI.Text>(true).text == Strings.Get(key);
        }

        // Level 4 won through the game's own win leaves the chains lesson to level 5, whose scene shows it.
        [Fact]
        public void ChainsLessonShowsInLevel5_NotAtTheEndOfLevel4()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                world.AtLevelWith(4, "tutorial_match3_chains");
                world.WinFromTheFarm(skipTutorial: false);
                var triggers = world.Get<TriggerSystem>();
                Assert.False(triggers.IsTriggerDisposed("tutorial_match3_chains_0"), "the lesson was used up at the end of level 4");

                world.Play(world.OpenFromTheFarm());
                var panel = Match3World.Find<FarmTutorialPanel>();
                Assert.True(world.Run(() => ShowsText(panel, "tutorial_match3_chains_0"), 5f), "the chains lesson did not show in level 5");
                Assert.Equal(5, world.Match3.LevelIndex);
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // At level 22 the shovel lesson's hand and zone lie on the shovel's button; a tap there takes the shovel.
        [Fact]
        public void ShovelLessonAtLevel22_PointsAtTheShovelsButton()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                world.AtLevelWith(22, "tutorial_match3_shovel");
                world.Get<BoosterInventary>().AddBooster(BoosterType.DeleteChip, 1, "test");
                world.Play(world.OpenFromTheFarm());
                var panel = Match3World.Find<FarmTutorialPanel>();
                var zone = panel.GetComponentInChildren<TutorialInteractionZone>(true);
                var shovel = Match3World.Find<ValroNex.Match3.UI.Boosters>().transform.Find("Booster1").gameObject;
                Assert.True(world.Run(() => zone.gameObject.activeInHierarchy && zone.Target == shovel, 5f), "no zone on the shovel: " + errors);
                Assert.True(panel.transform.Find("Content/Hand").gameObject.activeSelf);

                Tap.On(zone.gameObject);
                Assert.True(Match3World.Find<Match3BoosterInputController>().IsSelectedBooster());
                Assert.True(world.Get<TriggerSystem>().IsBlockFinished("tutorial_match3_shovel"));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // At level 24, the level window that the farm's play button opens shows the three-lines lesson on its booster;
        // a tap there chooses the booster for the level.
        [Fact]
        public void PassiveBoosterLessonShowsOnTheLevelWindowAtItsLevel()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                world.AtLevelWith(24, "tutorial_booster_three_lines");
                world.Get<BoosterInventary>().AddBooster(BoosterType.PassiveLineBombs, 1, "test");
                var window = world.OpenFromTheFarm();
                var panel = Match3World.Find<FarmTutorialPanel>();
                Assert.True(world.Run(() => ShowsText(panel, "tutorial_booster_three_lines_0"), 5f), "no lesson on the level window: " + errors);
                var zone = panel.GetComponentInChildren<TutorialInteractionZone>(true);
                Assert.Same(window.transform.Find("boosters/Booster1").gameObject, zone.Target);

                Tap.On(zone.gameObject);
                Assert.Contains(BoosterType.PassiveLineBombs, world.Match3.StartedLevel.SelectedBoosters);
                Assert.False(panel.IsShowing);
                Assert.True(world.Get<TriggerSystem>().IsBlockFinished("tutorial_booster_three_lines"));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // The lesson's level from the farm's play button, once the lesson points at its swap.
        private static Match3GameController AtPointedSwap(Match3World world, int level, string block, Errors errors)
        {
            world.AtLevelWith(level, block);
            var game = world.Play(world.OpenFromTheFarm());
            Assert.True(world.Run(() => Match3World.Find<Match3InputController>().ProcessedPoints.Count == 2, 5f), "no swap pointed at: " + errors);
            return game;
        }

        // At level 3 the five-in-a-row lesson's pointed swap lines up five on the level's board and makes a colour bomb.
        [Fact]
        public void FiveInARowLessonsPointedSwapMakesAColourBomb()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var game = AtPointedSwap(world, 3, "tutorial_match5", errors);
                var input = Match3World.Find<Match3InputController>();

                Func<int> bombs = () => { var n = 0; game.Field.Chips.ForEach((point, chip) => n += chip != null && chip.BonusType == ChipBonusType.ColorBomb ? 1 : 0); return n; };
                Assert.Equal(0, bombs());
                world.Swap(game, input.ProcessedPoints[0], input.ProcessedPoints[1]);
                Assert.True(bombs() > 0, "no colour bomb made");
                Assert.True(world.Get<TriggerSystem>().IsBlockFinished("tutorial_match5"));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // At level 9 the hidden-object lesson's second text shows once the pointed swap's cascade has ended;
        // its tap frees the board again.
        [Fact]
        public void HiddenObjectLessonShowsItsGoalAfterThePointedSwap()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var game = AtPointedSwap(world, 9, "tutorial_ho", errors);
                var input = Match3World.Find<Match3InputController>();

                world.Swap(game, input.ProcessedPoints[0], input.ProcessedPoints[1]);
                var panel = Match3World.Find<FarmTutorialPanel>();
                Assert.True(world.Run(() => ShowsText(panel, "tutorial_match3_ho_1"), 5f), "no goal text after the swap");
                Tap.On(panel.gameObject);
                Assert.False(Match3World.Find<ViewController>().SwapDenied);
                Assert.True(world.Get<TriggerSystem>().IsBlockFinished("tutorial_ho"));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // The container lesson at level 11 ends FINISHED once it has shown.
        [Fact]
        public void ContainerLessonIsFinishedAfterItShows()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                world.AtLevelWith(11, "tutorial_match3_container");
                world.Play(world.OpenFromTheFarm());
                var panel = Match3World.Find<FarmTutorialPanel>();
                Assert.True(world.Run(() => ShowsText(panel, "tutorial_match3_container_0"), 5f), "no container lesson: " + errors);
                Tap.On(panel.gameObject);
                Assert.False(panel.IsShowing);
                Assert.True(world.Get<TriggerSystem>().IsBlockFinished("tutorial_match3_container"));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }
    }
}
