/*
 * Drives the game through a Match3World harness to check what surrounds a level: booster slots in
 * the level window, buying booster packs, lives and the no-lives dialog, play-on, the wheel of
 * fortune, the dog, leaving a level, retrying and the reward window. Each test builds its own
 * world in a using block, and most also open an Errors collector and assert at the end that it is
 * empty. The two helpers find an open window by name prefix and set the user's diamonds to an
 * exact amount. Waiting is done with world.Wait for a fixed time, or with world.Run given a
 * condition and a limit in seconds, whose result is asserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValroNex.Bank;
using ValroNex.Match3;
using ValroNex.Match3.Animal;
using ValroNex.Match3.Animal.Animation;
using ValroNex.Match3.Boosters;
using ValroNex.Match3.Boosters.BoostersPack;
using ValroNex.Match3.Boosters.Info;
using ValroNex.Match3.Settings;
using ValroNex.Match3.UI;
using ValroNex.Match3.View;
using ValroNex.Match3.WheelFortune;
using ValroNex.Match3.WheelFortune.Info;
using ValroNex.UI;
using ValroNex.User;
using Xunit;

namespace ValroNex.Tests.Match3View
{
    // Around a level: the level window's boosters, the booster shop, lives, play-on, the wheel of fortune and the dog.
    public class AroundLevelTests
    {
        /// <summary>
        /// Returns the first active WindowBehaviour whose object name starts with the given text,
        /// so a name with a suffix still matches; FirstOrDefault gives null when none is open,
        /// which tests use to check that a window has closed.
        /// </summary>
        private static WindowBehaviour Dialog(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<WindowBehaviour>().FirstOrDefault(w => w.name.StartsWith(name));
        }

        /// <summary>
        /// Sets the balance to exactly the given amount by spending all that is held and then
        /// adding. For example, with 37 held and diamonds 5, it spends 37 and then adds 5, leaving
        /// 5.
        /// </summary>
        private static void SetDiamonds(UserController user, int diamonds)
        {
            user.SpendDiamonds(user.Diamonds, "test");
            user.AddDiamonds(diamonds, "test");
        }

        [Fact]
        public void PassiveBoosterChosenInLevelWindow_IsSelectedAndSpentWhenTheLevelStarts()
        {
            using (var world = new Match3World())
            {
                // One booster in stock means the slot's click selects it; an empty slot opens its
                // pack window instead, as the booster pack test shows.
                var inventary = world.Get<BoosterInventary>();
                inventary.AddBooster(BoosterType.PassiveLineBombs, 1, "test");
                var window = world.OpenLevelWindow();

                Match3World.Click(window.transform, "boosters/Booster1");
                // The choice is recorded on the started level before Play is pressed.
                Assert.Equal(new[] { BoosterType.PassiveLineBombs }, world.Match3.StartedLevel.SelectedBoosters);

                world.Play(window);
                // The stock is spent only once the level has started, so this polls for up to 10
                // seconds instead of checking right after Play.
                Assert.True(world.Run(() => inventary.GetBoosterCount(BoosterType.PassiveLineBombs) == 0, 10f), "the chosen booster was not spent");
            }
        }

        [Fact]
        public void LevelWindow_ExitButtonClosesIt()
        {
            using (var world = new Match3World())
            {
                Tap.On(world.OpenLevelWindow(), "exitButton");
                // Polls for up to 2 seconds until no level window can be found.
                Assert.True(world.Run(() => Match3World.Find<Match3LevelWindow>() == null, 2f), "the level window did not close");
            }
        }

        [Fact]
        public void ThreePassiveBoostersChosen_AreAllPlacedWhenTheLevelStarts()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var inventary = world.Get<BoosterInventary>();
                // One of each of the three passive booster types, each added with a stock of one.
                var types = new[] { BoosterType.PassiveLineBombs, BoosterType.PassiveAOEBombs, BoosterType.PassiveColorBombs };
                foreach (var type in types)
                    inventary.AddBooster(type, 1, "test");
                var window = world.OpenLevelWindow();
                foreach (var slot in new[] { "Booster1", "Booster2", "Booster3" })
                    Tap.On(window, "boosters/" + slot);
                // Both sides are sorted, so the test does not depend on which slot holds which
                // type.
                Assert.Equal(types.OrderBy(t => t), world.Match3.StartedLevel.SelectedBoosters.OrderBy(t => t));

                var game = world.Play(window);
                Assert.True(world.Run(() => types.All(t => inventary.GetBoosterCount(t) == 0), 10f), "the boosters were not spent");
                // Gives the placed boosters time to turn chips into bonuses before they are
                // counted.
                world.Wait(5f);
                var bonuses = 0;
                game.Field.ForEach((point, chip, cell) => bonuses += chip.IsBonus ? 1 : 0);
                // Three boosters must leave at least six bonus chips on the field, two per booster
                // on average; a bonus chip of any kind counts.
                Assert.True(bonuses >= 6, bonuses + " bonus chips");
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // Play while another scene still loads takes no life; once loaded, Play takes one and starts the level.
        [Fact]
        public void PlayWhileASceneLoads_TakesNoLife()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var lives = world.Get<Match3LivesController>();
                var before = lives.Lives;
                // Starts loading the Farm scene through the console command, so the level window
                // opened next has its Play pressed while that load is under way.
                Assert.True(CommandHandlers.Execute("LoadScene Farm"));
                Tap.On(world.OpenLevelWindow(), "playButton");
                // The life count is read right after the tap and must not have moved.
                Assert.Equal(before, lives.Lives);
                Assert.True(errors.List.Count == 0, errors.ToString());

                // After the load has had time to finish, the level window is opened again, and
                // this time Play must take one life.
                world.Wait(3f);
                world.Play(world.OpenLevelWindow());
                Assert.Equal(before - 1, lives.Lives);
            }
        }

        [Fact]
        public void BoosterPack_BoughtWithDiamondsAddsStock_WhenShortOpensMiniBankAndSpendsNothing()
        {
            using (var world = new Match3World())
            {
                var inventary = world.Get<BoosterInventary>();
                var user = world.Get<UserController>();
                var price = world.Get<BoosterShop>().GetPrice(BoosterPackType.PassiveLineBombs);
                // One diamond above the pack's price: after one purchase exactly 1 is left. For
                // example, a price of 30 sets the balance to 31, and buying leaves 1.
                SetDiamonds(user, price + 1);
                var window = world.OpenLevelWindow();

                // An empty slot offers its pack; buying it fills the stock and selects the booster.
                Match3World.Click(window.transform, "boosters/Booster1");
                var buy = Dialog(BoosterShop.BuyWindowName);
                Assert.NotNull(buy);
                Match3World.Click(buy.transform, "BuyButton");
                world.Wait(0.5f);
                Assert.Equal(1, user.Diamonds);
                // One pack adds three boosters to an empty stock.
                Assert.Equal(3, inventary.GetBoosterCount(BoosterType.PassiveLineBombs));
                Assert.Contains(BoosterType.PassiveLineBombs, world.Match3.StartedLevel.SelectedBoosters);
                Assert.Null(Dialog(BoosterShop.BuyWindowName));

                // With 1 diamond left, the second slot's pack cannot be bought; the balance stays
                // at 1, the stock stays at 0, the booster is not selected and the mini bank opens.
                Match3World.Click(window.transform, "boosters/Booster2");
                Match3World.Click(Dialog(BoosterShop.BuyWindowName).transform, "BuyButton");
                world.Wait(0.5f);
                Assert.Equal(1, user.Diamonds);
                Assert.Equal(0, inventary.GetBoosterCount(BoosterType.PassiveAOEBombs));
                Assert.DoesNotContain(BoosterType.PassiveAOEBombs, world.Match3.StartedLevel.SelectedBoosters);
                Assert.NotNull(UnityEngine.Object.FindObjectsOfType<BankWindow>().FirstOrDefault(w => w.name.StartsWith("MiniBankWindow")));
            }
        }

        [Fact]
        public void NoLives_PlayOpensNoLivesDialogAndStaysOnTheFarm_BuyingOrWaitingGivesALife()
        {
            using (var world = new Match3World())
            {
                var lives = world.Get<Match3LivesController>();
                var user = world.Get<UserController>();
                // Zero lives makes Play open the no-lives dialog instead of loading the level.
                lives.Lives = 0;
                var window = world.OpenLevelWindow();

                Match3World.Click(window.transform, "playButton");
                world.Wait(2f);
                Assert.Equal("Farm", SceneManager.GetActiveScene().name);
                var noLives = Dialog("Match3_NoLives");
                Assert.NotNull(noLives);
                // The ask text must be the localized string for its key.
                Assert.Equal(Strings.Get("nomore_lifes_dialog_ask"), noLives.transform.Find("Ask/AskText").GetComponent<UnityEngine.UI.Text>().text);

                // Asking friends closes it, and the farm stays.
                Tap.On(noLives, "Ask");
                world.Wait(0.1f);
                Assert.Null(Dialog("Match3_NoLives"));
                // Play is pressed again to bring the dialog back, and the reference is fetched
                // again because the earlier dialog has closed.
                Tap.On(window, "playButton");
                world.Wait(0.5f);
                Assert.Equal("Farm", SceneManager.GetActiveScene().name);
                noLives = Dialog("Match3_NoLives");

                // Buying a life spends its price.
                var price = world.Get<Match3Settings>().GetLiveRefillPrice(1);
                SetDiamonds(user, price);
                Tap.On(noLives, "Buy");
                world.Wait(0.5f);
                Assert.Equal(1, lives.Lives);
                Assert.Equal(0, user.Diamonds);
                Assert.Null(Dialog("Match3_NoLives"));

                // A missing life comes back once its restore time has passed.
                lives.TimerData().endTime = DateTime.UtcNow.AddHours(-1);
                world.Wait(0.2f);
                Assert.Equal(2, lives.Lives);
            }
        }

        [Fact]
        public void WheelFortune_SpinsOncePerCooldownAndPaysItsRoll_BuyingASpinSpendsDiamonds()
        {
            using (var world = new Match3World())
            {
                var wheel = world.Get<WheelFortuneController>();
                var handler = world.Get<WheelFortuneHandler>();
                var user = world.Get<UserController>();
                var lives = world.Get<Match3LivesController>();
                // Starts the level and loses it at once, which must open the play-on dialog within
                // 10 seconds.
                var game = world.Play(world.OpenLevelWindow());
                game.DebugLose();
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") != null, 10f), "Match3_PlayOn did not open");
                var playOn = Dialog("Match3_PlayOn");

                // The first spin is the tutorial's: a free one, that gives moves and closes play-on.
                var moves = world.Get<GameState>().Moves;
                Assert.True(handler.CanSpin);
                Match3World.Click(playOn.transform, "Wheel Fortune Button");
                // The first click opens the wheel inside play-on, and the second one spins it.
                Match3World.Click(playOn.transform, "WheelFortune/Spin");
                // The free spin has been used, so no further spin is free while the cooldown runs.
                Assert.False(handler.CanSpin);
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") == null, 10f), "play-on did not close after the wheel gave moves");
                Assert.True(world.Get<GameState>().Moves > moves);

                // Within the tutorial's spins every roll gives moves (its odds: Move 100, the rest 0).
                for (var i = 0; i < 300; i++)
                {
                    int sector;
                    WheelFortuneElementType type;
                    handler.GetSpinResult(out sector, out type);
                    Assert.Equal(WheelFortuneElementType.Move, type);
                }

                // The cooldown is running: a spin now is bought, and refused when diamonds are short.
                SetDiamonds(user, 0);
                var spins = wheel.GetSpinCount();
                handler.BuySpin(() => handler.Spin());
                world.Wait(0.2f);
                Assert.Equal(spins, wheel.GetSpinCount());

                var price = handler.GetSpinPrice();
                // Ten diamonds above the price, so a purchase must leave exactly 10.
                SetDiamonds(user, price + 10);
                handler.BuySpin(() => handler.Spin());
                // Checked with no wait: the bought spin is counted at once.
                Assert.Equal(spins + 1, wheel.GetSpinCount());
                Assert.Equal(10, user.Diamonds);

                // Past the tutorial, each roll pays what it names.
                for (var i = 0; i < 40; i++)
                {
                    var diamonds = user.Diamonds;
                    // Lives are reset to 1 on each roll, so a Heart roll shows up as 2 and any
                    // other roll leaves 1.
                    var life = lives.Lives = 1;
                    int sector;
                    WheelFortuneElementType type;
                    handler.GetSpinResult(out sector, out type);
                    // The type returned must be the pattern's element at the returned sector; a
                    // Diamond roll adds handler.Diamonds to the balance, and other rolls leave it
                    // unchanged.
                    Assert.Equal(handler.GetPattern().Elements[sector], type);
                    Assert.Equal(type == WheelFortuneElementType.Diamond ? diamonds + handler.Diamonds : diamonds, user.Diamonds);
                    Assert.Equal(type == WheelFortuneElementType.Heart ? life + 1 : life, lives.Lives);
                }
            }
        }

        [Fact]
        public void PlayOn_BuyingMovesWithDiamondsContinuesTheLevel_WhenShortOpensMiniBank()
        {
            // The first world has no diamonds: the Diamond button on play-on opens the mini bank,
            // spends nothing and stays in the Match scene.
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var user = world.Get<UserController>();
                var game = world.Play(world.OpenLevelWindow());

                SetDiamonds(user, 0);
                game.DebugLose();
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") != null, 10f), "Match3_PlayOn did not open");
                Match3World.Click(Dialog("Match3_PlayOn").transform, "Diamond");
                world.Wait(0.5f);
                Assert.True(UnityEngine.Object.FindObjectsOfType<BankWindow>().Any(w => w.name.StartsWith("MiniBankWindow")), errors.ToString());
                Assert.Equal(0, user.Diamonds);
                Assert.Equal("Match", SceneManager.GetActiveScene().name);
            }
            // The second world is a fresh one with exactly the price of a moves pack, so buying
            // must leave 0 diamonds, add moves, close play-on and let the field settle.
            using (var world = new Match3World())
            {
                var user = world.Get<UserController>();
                var game = world.Play(world.OpenLevelWindow());
                var price = world.Get<BoosterShop>().GetPrice(BoosterPackType.Moves);

                SetDiamonds(user, price);
                game.DebugLose();
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") != null, 10f), "Match3_PlayOn did not open");
                Match3World.Click(Dialog("Match3_PlayOn").transform, "Diamond");
                world.Wait(1f);
                Assert.Equal(0, user.Diamonds);
                Assert.True(world.Get<GameState>().Moves > 0);
                Assert.Null(Dialog("Match3_PlayOn"));
                Assert.True(world.Run(() => game.IsFieldIdle, 10f));
                Assert.Equal("Match", SceneManager.GetActiveScene().name);
            }
        }

        [Fact]
        public void Dog_OnTheFirstLevelBreaksItsThornsWhenGoalChipsAreMatched()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var game = world.Play(world.OpenLevelWindow());
                // The dog's animator must start in its thorned start-up state.
                var dog = Match3World.Find<Match3AnimalAnimator>();
                Assert.Equal(AnimalCondition.StartUpThornsLaunchStatic, dog.CurrentAnimation.State);

                // A match of the level's goal chips.
                var goals = world.Get<GameState>().ResourseGoals;
                var broke = false;
                // Up to ten swaps are tried, stopping as soon as the dog's first-break animation
                // is seen.
                for (var i = 0; i < 10 && !broke; i++)
                {
                    Point from, to;
                    // Prefers a swap that matches one of the goal chip types; if the board has
                    // none, any match is made so that the board changes for the next try.
                    Assert.True(Match3World.FindSwap(game.Field, type => goals.Any(g => g.ChipType == type), out from, out to)
                        || Match3World.FindSwap(game.Field, type => true, out from, out to)); // no goal match on this board yet: any match changes it
                    game.TrySwap(from, to);
                    // Waits up to 5 seconds for the break state after each swap; CurrentAnimation
                    // may be null, so it is checked first.
                    broke = world.Run(() => dog.CurrentAnimation != null && dog.CurrentAnimation.State == AnimalCondition.StartUpFirstBreak, 5f);
                    // Lets the cascade settle before the next swap is searched for.
                    world.Run(() => game.IsFieldIdle, 10f);
                }
                Assert.True(broke, "the dog did not break its thorns: " + (dog.CurrentAnimation == null ? "none" : dog.CurrentAnimation.State.ToString()));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // Leaving a level after a move asks first: closing the question goes on playing, confirming loses the level
        // and leaves only the retry window.
        [Fact]
        public void ExitAfterAMove_ConfirmExitCloseGoesOnPlaying_ExitLosesTheLevel()
        {
            using (var world = new Match3World())
            {
                var game = world.Play(world.OpenLevelWindow());
                var goals = world.Get<GameState>().ResourseGoals;
                Point from, to;
                // Swaps chips of a type that no goal counts, so the move is made without advancing
                // any goal.
                Assert.True(Match3World.FindSwap(game.Field, type => goals.All(g => g.ChipType != type), out from, out to));
                game.TrySwap(from, to);
                world.Run(() => game.IsFieldIdle, 10f);
                world.Wait(2f); // the loading screen closes
                var pause = Match3World.Find<Pause>();

                Tap.On(pause, "ButtonPlay");
                // ButtonExit after a move must open the confirmation dialog instead of leaving the
                // level.
                Tap.On(pause, "ButtonExit");
                Assert.True(world.Run(() => Dialog("Match3_ConfirmExit") != null, 5f), "Match3_ConfirmExit did not open");
                Tap.On(Dialog("Match3_ConfirmExit"), "Close");
                world.Wait(0.5f);
                Assert.Null(Dialog("Match3_ConfirmExit"));
                // Closing the confirmation must not count a lost attempt.
                Assert.Equal(0, world.Match3.Attempts);

                Tap.On(pause, "ButtonExit");
                Assert.True(world.Run(() => Dialog("Match3_ConfirmExit") != null, 5f), "Match3_ConfirmExit did not open again");
                Tap.On(Dialog("Match3_ConfirmExit"), "Exit");
                world.Wait(0.5f);
                // Confirming the exit counts one attempt.
                Assert.Equal(1, world.Match3.Attempts);
                // Compares exact object names, unlike Dialog's prefix match: exactly one window
                // must be open, and it must be named Match3_Retry.
                Assert.Equal(new[] { "Match3_Retry" }, UnityEngine.Object.FindObjectsOfType<WindowBehaviour>().Select(w => w.name));
            }
        }

        // Level 3 won from the farm's play button: back on the farm the reward window shows the DeleteChip, which is in
        // the stock once shown, and its Close closes it; on the next return to the farm the window comes no more.
        [Fact]
        public void BoosterWonOnLevel3_ItsWindowClosesByItsButtonIntoTheStock_AndComesNoMore()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var inventary = world.Get<BoosterInventary>();
                // BuySheep is not shown; the three farm wins after it must lead to the reward
                // window on the farm.
                world.BuyTheSheep();
                for (var level = 1; level <= 3; level++)
                {
                    world.WinFromTheFarm();
                }
                Assert.True(world.Run(() => Dialog("EpicReward") != null, 10f), "the reward window did not show: " + errors);
                // The reward window must show a count of 1.
                Assert.Equal("1", Dialog("EpicReward").transform.Find("countText").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal(1, inventary.GetBoosterCount(BoosterType.DeleteChip)); // in the stock once shown: a tutorial may leave the farm first

                Match3World.Click(Dialog("EpicReward").transform, "Close");
                Assert.True(world.Run(() => Dialog("EpicReward") == null, 5f), "the reward window did not close");
                world.Wait(1f);
                Assert.Equal(1, inventary.GetBoosterCount(BoosterType.DeleteChip));
                // Reloads the farm through the console command and then waits up to 30 seconds for
                // its view to report that it has loaded.
                Assert.True(CommandHandlers.Execute("LoadScene Farm")); // the next return to the farm
                world.Wait(1f);
                Assert.True(world.Run(() => SceneManager.GetActiveScene().name == "Farm" && Match3World.Find<ValroNex.Farm.FarmView>().IsLoaded, 30f), "the farm did not load");
                world.Wait(3f);
                // After a further 3 seconds on the reloaded farm, the reward window must not have
                // come back, and the stock must still be 1.
                Assert.Null(Dialog("EpicReward"));
                Assert.Equal(1, inventary.GetBoosterCount(BoosterType.DeleteChip));
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // A lost level: closing play-on opens Match3_Retry; its Retry offers the level window again, where Play starts
        // the level anew; lost once more, its Close goes back to the farm.
        [Fact]
        public void Retry_AfterPlayOnIsClosed_RetryReopensTheLevel_CloseGoesToTheFarm()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var game = world.Play(world.OpenLevelWindow());
                game.DebugLose();
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") != null, 10f), "Match3_PlayOn did not open");
                // Gives the wheel's lesson time to show before it is skipped, so that the Close on
                // play-on is not blocked by it.
                world.Wait(1.5f); // the wheel's tutorial shows its lesson
                Assert.True(CommandHandlers.Execute("SkipTutorial"));
                Match3World.Click(Dialog("Match3_PlayOn").transform, "MainWindow/Close");
                Assert.True(world.Run(() => Dialog("Match3_Retry") != null, 5f), "Match3_Retry did not open: " + errors);
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") == null, 5f), "play-on did not close");
                Match3World.Click(Dialog("Match3_Retry").transform, "Retry");
                Assert.True(world.Run(() => Match3World.Find<Match3LevelWindow>() != null, 5f), "the level window did not open: " + errors);

                // Keeps the lost controller so the poll below can tell the restarted level's
                // controller apart from it.
                var lost = game;
                Match3World.Click(Match3World.Find<Match3LevelWindow>().transform, "playButton");
                // The assignment inside the condition stores each controller found; the poll
                // succeeds once a new controller has a field that is idle.
                Assert.True(world.Run(() => (game = Match3World.Find<Match3GameController>()) != null && game != lost && game.Field != null && game.IsFieldIdle, 30f), "the level did not start again");
                world.Wait(3f); // the scene loader's screen closes
                game.DebugLose();
                Assert.True(world.Run(() => Dialog("Match3_PlayOn") != null, 10f), "Match3_PlayOn did not open again");
                Match3World.Click(Dialog("Match3_PlayOn").transform, "MainWindow/Close");
                Assert.True(world.Run(() => Dialog("Match3_Retry") != null, 5f), "Match3_Retry did not open again");
                // The second loss's retry window is closed instead, which must load the farm
                // within 30 seconds.
                Match3World.Click(Dialog("Match3_Retry").transform, "Close");
                Assert.True(world.Run(() => SceneManager.GetActiveScene().name == "Farm", 30f), "the farm did not load: " + errors + " " + SceneManager.GetActiveScene().name);
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }

        // In a level, the booster bar's first slot (no stock: "+") opens the pack window, whose buy button spends the
        // diamonds and adds stock and selects the booster; a tap on a chip then uses it, and no move is spent.
        [Fact]
        public void BoosterBar_BuyingAnActiveBoosterSelectsIt_ATapOnTheBoardUsesIt()
        {
            using (var world = new Match3World())
            using (var errors = new Errors())
            {
                var inventary = world.Get<BoosterInventary>();
                var user = world.Get<UserController>();
                var shop = world.Get<BoosterShop>();
                var game = world.PlayPastTutorial();
                // Uses the stage's first active booster, which must start with no stock so its
                // slot offers the pack.
                var type = world.Match3.StartedLevel.CurrentStage.Boosters.ActiveBoosters[0];
                Assert.Equal(0, inventary.GetBoosterCount(type));
                // Exactly the pack's price, so the purchase must leave 0 diamonds.
                SetDiamonds(user, shop.GetPrice(shop.GetBoosterPackType(type)));
                var bar = Match3World.Find<ValroNex.Match3.UI.Boosters>();

                Match3World.Click(bar.transform, "Booster1");
                Assert.True(world.Run(() => Dialog(BoosterShop.BuyWindowName) != null, 5f), "the pack window did not open: " + errors);
                Match3World.Click(Dialog(BoosterShop.BuyWindowName).transform, "BuyButton");
                world.Wait(0.5f);
                Assert.Equal(0, user.Diamonds);
                var stock = inventary.GetBoosterCount(type);
                Assert.True(stock > 0);
                Assert.True(Match3World.Find<Match3BoosterInputController>().IsSelectedBooster());

                var moves = world.Get<GameState>().Moves;
                Assert.True(world.Run(() => Match3World.Find<Match3InputController>().AllowedInput, 10f), "the board takes no input");
                // A tap on the chip at (3, 3) uses the selected booster.
                Match3World.Tap(new Point(3, 3));
                // Adds 0.05 for each poll that finds the field idle and goes back to 0 when it is
                // not, so reaching 0.5 takes ten idle polls in a row.
                var idle = 0f;
                Assert.True(world.Run(() => (idle = game.IsFieldIdle ? idle + 0.05f : 0f) >= 0.5f, 10f), "the board did not settle");
                Assert.Equal(stock - 1, inventary.GetBoosterCount(type));
                // Using a booster costs a unit of stock but no move, and it clears the selection.
                Assert.Equal(moves, world.Get<GameState>().Moves);
                Assert.False(Match3World.Find<Match3BoosterInputController>().IsSelectedBooster());
                Assert.True(errors.List.Count == 0, errors.ToString());
            }
        }
    }
}
