/*
 * Drives the farm through a headless player one job at a time: walking, feeding, buying, clearing
 * a blocker, match-3 rewards, quests, the booster shop, HUD windows, level-up and hearts. Each
 * test gets a fresh FarmWorld started with the sheep. It reads controllers through world.Get and
 * the farm model through world.Farm, and acts through those controllers or by taps and drags on
 * scene objects. world.Run(condition, seconds) lets play go on and its result is asserted, so a
 * condition of false just lets the given time pass; Reload and Restart bring the farm up again so
 * a test can check what was kept. The shared xUnit collection keeps these classes from running in
 * parallel, and ToLevel and ServerTime are shared with the other farm test classes.
 */
using System;
using System.Linq;
using Discord;
using UnityEngine;
using ValroNex.DailyQuests;
using ValroNex.Farm;
using ValroNex.Farm.DailyBonus;
using ValroNex.Farm.Info;
using ValroNex.Farm.Shop;
using ValroNex.FarmQuests;
using ValroNex.Inventories;
using ValroNex.Saga;
using ValroNex.UI;
using ValroNex.User;
using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using Xunit;

namespace ValroNex.Tests.Farm
{
    // One test per farm job, through the code the program runs.
    [Collection("HeadlessPlayer")]
    public class FarmJobTests : IDisposable
    {
        /// <summary>
        /// xUnit builds the class once for each test, so every test starts on a new world, and
        /// Dispose tears it down afterwards.
        /// </summary>
        private readonly FarmWorld world = new FarmWorld(FarmWorld.WithSheep);

        public void Dispose()
        {
            world.Dispose();
        }

        /// <summary>
        /// Looked up on each use rather than kept, so it follows whatever inventory controller the
        /// world holds at that moment.
        /// </summary>
        private ResourceInventoryController Barn { get { return world.Get<ResourceInventoryController>(); } }

        /// <summary>
        /// Moves the saga forward one level at a time until ProceedLevel reaches the given level; a
        /// world already at or past it is left alone. From ProceedLevel 1, ToLevel(w, 3) calls
        /// GoToNext twice.
        /// </summary>
        internal static void ToLevel(FarmWorld w, int level)
        {
            var saga = w.Get<SagaModificator>();
            while (saga.ProceedLevel < level)
            {
                saga.GoToNext();
            }
        }

        /// <summary>
        /// Hands the program a server time as milliseconds since the Unix epoch, so 1970-01-01
        /// 00:00:01 UTC becomes 1000. DateTime subtraction ignores DateTimeKind, so callers must
        /// pass UTC times.
        /// </summary>
        internal static void ServerTime(FarmWorld w, DateTime utc)
        {
            w.Get<Discord.Time>().onTime(new ServerTimeArguments { serverTime = (long)(utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds });
        }

        [Fact]
        public void FarmAiWalksAnAnimalToAnotherCell()
        {
            var animal = world.View.Animals[0];
            var start = animal.transform.position;
            Vector3? target = null;
            // Keeps the target of the latest walk the animal starts, overwritten by each new one.
            animal.MovingTo += (a, p) => target = p;

            // a new walk may start in the frame the last one ended: wait for a stop at the latest target
            Assert.True(world.Run(() => target.HasValue && animal.IsStatic && Vector3.Distance(target.Value, animal.transform.position) < 1f, 120f));
            Assert.NotEqual(start, animal.transform.position);
        }

        [Fact]
        public void AnimalWalksAroundAWallItsPathSearchFound()
        {
            var animal = world.View.Animals[0];
            UnityEngine.Object.FindObjectOfType<FarmAI>().enabled = false; // no random walk of the farm's own takes over
            // Waits for any walk already under way to stop, so start is a resting position.
            Assert.True(world.Run(() => animal.IsStatic, 30f));
            var start = animal.transform.position;
            // a target four steps away on open ground (buildings and trees stand on the farm), the wall half way
            var dir = new[] { Vector3.right, Vector3.left, Vector3.forward, Vector3.back }.First(d =>
            {
                // A direction counts only if the node nearest the point four units off is walkable
                // and within half a unit of it, so the point lies on open graph rather than being
                // snapped to a distant node; First throws if no direction qualifies.
                var node = AstarPath.active.GetNearest(start + 4f * d, null).node;
                return node.Walkable && Vector3.Distance((Vector3)node.position, start + 4f * d) < 0.5f;
            });
            var wall = new GameObject("Wall").AddComponent<Pathfinding.GraphUpdateScene>();
            wall.modifyWalkability = true;
            wall.setWalkability = false;
            // One unit thick along the walk and seven across it, so the wall reaches three and a
            // half units to each side of the straight line.
            wall.size = dir.x != 0f ? new Vector3(1f, 1f, 7f) : new Vector3(7f, 1f, 1f);
            wall.transform.position = start + 2f * dir;
            // The graph is scanned again with the wall in place before the walk is ordered.
            AstarPath.active.Scan(null);
            Pathfinding.Path path = null;
            // Keeps only the first path the seeker returns; later searches do not replace it.
            animal.GetComponent<Pathfinding.Seeker>().pathCallback += p => path = path ?? p;

            var target = start + 4f * dir;
            animal.MoveTo(target, false);
            var crossed = false;
            Assert.True(world.Run(() =>
            {
                // Set as soon as any frame finds the animal on an unwalkable node, and stays true
                // after that.
                crossed |= !AstarPath.active.GetNearest(animal.transform.position, null).node.Walkable;
                return path != null && Vector3.Distance(target, animal.transform.position) < 0.5f;
            }, 20f), start + " " + animal.transform.position);

            Assert.False(crossed);
            Assert.All(path.path, n => Assert.True(n.Walkable));
            Assert.True(path.path.Count > 5, "the path went straight through the wall");
        }

        [Fact]
        public void FeedingToCompletionSpendsResourcesAndEvolvesSaved()
        {
            var animal = world.View.Animals[0];
            var wish = animal.Controller.Wish;
            // Puts exactly the amount the wish needs into the barn; the later check for zero shows
            // all of it was spent.
            Barn.Add(wish.Resource, wish.NeededForWish);
            Assert.True(wish.ReadyToFulfill);

            // Plays the feeding as the zoom does: select the animal, zoom in on the wish, start
            // and finish the interaction with success, let three seconds pass, then zoom out and
            // let one more pass.
            world.View.SelectedAnimal = animal;
            animal.StartZoomIn(wish as WishInteractor);
            animal.StartInteractions(null);
            animal.FinishInteraction(true);
            world.Run(() => false, 3f);
            animal.StartZoomOut();
            world.Run(() => false, 1f);

            Assert.Equal(1, animal.Info.Level);
            Assert.Equal(0, Barn[wish.Resource]);
            // The farm comes up again from what was kept, and both the farm model and the view
            // must read level 1.
            world.Restart();
            Assert.Equal(1, world.Farm<FarmControllerAnimalHandler>().AllAnimals[0].Info.Level);
            Assert.Equal(1, world.View.Animals[0].Info.Level);
        }

        [Fact]
        public void BuyingAnAnimalSpendsHorseshoesAndPlacesItRefusedWhenShort()
        {
            var horse = world.Get<ShopItemsInfo>().ShopAnimals.First(a => a.Type == AnimalType.Horse_Red);
            // The sheep world starts with ten horseshoes: 10 - 3 leaves 7, too few for the horse.
            // Adding 3 makes 10 again, and buying leaves 2, so the horse costs 8.
            Barn.SpendHorseShoes(3);
            Assert.False(horse.TryBuy());
            Assert.Equal(7, Barn.HorseShoes);

            Barn.Add(Resource.Horseshoe, 3);
            Assert.True(horse.TryBuy());
            world.Run(() => false, 1f);

            Assert.Equal(2, Barn.HorseShoes);
            // The sheep plus the new horse.
            Assert.Equal(2, world.View.Animals.Count);
            Assert.NotNull(world.View.GetAnimalByType(AnimalType.Horse_Red));
        }

        [Fact]
        public void ClearingABlockerSpendsToolboxesAndUnlocksTheArea()
        {
            world.Get<ShopItemsInfo>().ShopAnimals.First(a => a.Type == AnimalType.Horse_Red).TryBuy();
            // the purchase zooms on the horse: the player names it and taps to zoom out
            var panel = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.UI.AnimalPanel>();
            var overlay = UnityEngine.Object.FindObjectOfType<EventInterceptionOverlay>();
            Assert.True(world.Run(() => panel.transform.Find("ChangeNamePanel").GetComponent<CanvasGroup>().alpha == 1f && !overlay.IsShowing, 5f));
            Tap.On(panel, "ChangeNamePanel/ConfirmButton");
            world.Run(() => false, 2.5f);
            Tap.On(overlay, "Blocker");
            var camera = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.Camera.CameraController>();
            // The blocker is tapped only once the camera has stopped locking.
            Assert.True(world.Run(() => !camera.IsLocking, 5f));
            // One toolbox, the goal the blocker window asks for; none are left after the clear.
            Barn.Add(Resource.Toolbox, 1);
            // Once Unity destroys the blocker's object, this reference compares equal to null,
            // which the wait below relies on.
            var blocker = world.View.GetBuildingByType(BuildingType.Blocker_0);
            Tap.On(blocker, "Graphics/Collider");
            var dialog = UnityEngine.Object.FindObjectOfType<ClearBlockerDialog>();
            Assert.NotNull(dialog);
            Tap.On(dialog, "SubmitBtn");
            Assert.True(world.Run(() => blocker == null, 10f), "the blocker did not play its way out"); // destroyed

            Assert.Equal(0, Barn[Resource.Toolbox]);
            Assert.True(world.Farm<FarmControllerAreaHandler>().IsAreaUnlocked("Area_2"));
            Assert.Null(world.View.GetBuildingByType(BuildingType.Blocker_0));

            // the farm is as free as before: the camera is released, a drag moves it, a tap on the puppies opens their shop
            Assert.True(world.Run(() => !camera.IsLocking && !camera.Locked, 5f), camera.IsLocking + " " + camera.Locked);
            var position = camera.transform.position;
            // A drag over the ground's input handler from (300, 500) to (200, 300) must move the
            // camera.
            Drag(UnityEngine.Object.FindObjectOfType<ValroNex.Farm.Terrain.TerrainInputHandler>().gameObject, new Vector2(300f, 500f), new Vector2(200f, 300f));
            Assert.NotEqual(position, camera.transform.position);
            Tap.On(world.View.GetBuildingByType(BuildingType.PuppyHouse).gameObject);
            Assert.True(UnityEngine.Object.FindObjectOfType<ValroNex.Farm.UI.BoosterShopPanel>().IsShown);
        }

        // A finger dragged over the ground as the event system delivers it: down, begin, a few moves a frame apart, end, up.
        private static void Drag(GameObject target, Vector2 from, Vector2 to)
        {
            // One event data object carries the whole gesture, with its position and delta updated
            // in place.
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = from };
            // ExecuteHierarchy sends each event to the first object, from target upward, that
            // handles it.
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(target, data, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(target, data, UnityEngine.EventSystems.ExecuteEvents.beginDragHandler);
            // Five equal steps with 0.02 seconds of play after each; from (300, 500) to (200, 300)
            // every move has delta (-20, -40).
            for (var i = 1; i <= 5; i++)
            {
                var next = Vector2.Lerp(from, to, i / 5f);
                data.delta = next - data.position;
                data.position = next;
                UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(target, data, UnityEngine.EventSystems.ExecuteEvents.dragHandler);
                HeadlessPlayer.Frame(0.02f);
            }
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(target, data, UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(target, data, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
        }

        [Fact]
        public void WonLevelPaysItsRewardIntoTheBarn()
        {
            var rewards = world.Get<ValroNex.Wishes.Rewards.RewardController>();
            rewards.NotifyMatch3Won();
            var reward = rewards.GetPendingReward();
            // Snapshots the barn count of each rewarded resource before the reload pays it, with
            // the reward's keys cast to Resource.
            var before = reward.Keys.Cast<Resource>().ToDictionary(r => r, r => Barn[r]);
            // The reload is the return to the farm that pays the pending reward.
            world.Reload();

            // Guards against a reward with no entries, which would leave the loop below checking
            // nothing.
            Assert.NotEmpty(before);
            foreach (var r in before.Keys)
            {
                Assert.Equal(before[r] + reward[r], Barn[r]);
            }
        }

        [Fact]
        public void WonLevelPaysItsRewardOnlyOnTheFirstReturnToTheFarm()
        {
            var rewards = world.Get<ValroNex.Wishes.Rewards.RewardController>();
            rewards.NotifyMatch3Won();
            // The first return pays. The handler is attached to the controller found after it, and
            // the second return must raise no payment.
            world.Reload();
            var given = 0;
            world.Get<ValroNex.Wishes.Rewards.RewardController>().RewardGiven += r => given++;
            world.Reload();

            Assert.Equal(0, given);
        }

        [Fact]
        public void CalendarBonusIsClaimedOnceADay()
        {
            world.Restart(w =>
            {
                ToLevel(w, 7); // the calendar's level; the farm tutorials passed on the way are over
                foreach (var block in new[] { "tutorial_unlock_main_area", "tutorial_buy_second_animal" })
                    w.Get<ValroNex.Triggers.TriggerSystem>().ChangeBlockStatus(block, ValroNex.Triggers.BlockStatus.FINISHED);
            });
            var calendar = world.Get<DailyBonusCalendar>();
            var user = world.Get<UserController>();
            var diamonds = user.Diamonds;
            Assert.True(calendar.IsRewardAvailable);

            calendar.ClaimReward();

            // The first calendar day pays 5 diamonds.
            Assert.Equal(diamonds + 5, user.Diamonds);
            Assert.False(calendar.IsRewardAvailable);
            // More than a day after the claim, the reward is available again and the count moves
            // to day 2.
            ServerTime(world, DateTime.UtcNow.AddHours(25));
            Assert.True(calendar.IsRewardAvailable);
            Assert.Equal(2, calendar.CurrentDayNumber);
        }

        [Fact]
        public void DailyQuestCountsMatch3EventsAndPaysItsReward()
        {
            ToLevel(world, 2);
            world.Reload();
            var quests = world.Get<DailyQuestController>();
            // Three quests are drawn. The chip quest is completed by sending its resource's enum
            // name ItemsTotal times.
            Assert.True(world.Run(() => quests.QuestsReady, 5f));
            Assert.Equal(3, quests.DailyQuests.Length);
            var quest = quests.DailyQuests.OfType<ChipMatchedQuest>().First();
            for (var i = 0; i < quest.ItemsTotal; i++)
            {
                // The event's argument is the resource's enum name, which is how the quest tells
                // its own chips from others.
                quests.NotifyEventHappened(DailyQuestEvent.ChipMatched, quest.ResourceType.ToString());
            }
            Assert.True(world.Run(() => quest.IsReady, 5f));

            var user = world.Get<UserController>();
            var diamonds = user.Diamonds;
            // Collecting through the panel pays rewardNumber diamonds and marks the quest
            // collected.
            world.Get<Reference<DailyQuestPanel>>().Value.CollectReward(quest);

            Assert.Equal(diamonds + quest.Parameters.rewardNumber, user.Diamonds);
            Assert.True(quest.RewardCollected);
        }

        [Fact]
        public void FarmQuestCompletesOnItsActionAndPays()
        {
            var quest = world.Get<FarmQuestControllerForUi>().AnimalQuest;
            // The sheep world starts with the animal quest able to pay for the horse.
            Assert.Equal(FarmQuestState.EnoughResources, quest.State);
            // The first action buys the horse into the farm model. The second pays RewardCount
            // diamonds, and a new quest takes the old one's place.
            quest.TakeAction();
            Assert.Equal(FarmQuestState.Ready, quest.State);
            Assert.NotNull(world.Farm<FarmControllerAnimalHandler>().AllAnimals.FirstOrDefault(a => a.Info.Type == AnimalType.Horse_Red));

            var user = world.Get<UserController>();
            var diamonds = user.Diamonds;
            quest.TakeAction();

            Assert.Equal(diamonds + quest.RewardCount, user.Diamonds);
            Assert.NotSame(quest, world.Get<FarmQuestControllerForUi>().AnimalQuest);
        }

        // A pack not yet open shows the level it opens at.
        [Fact]
        public void TapOnThePuppyZoneOpensTheBoosterShop_BuyingSpendsDiamondsRefusedWhenShort()
        {
            var user = world.Get<UserController>();
            var inventary = world.Get<ValroNex.Match3.Boosters.BoosterInventary>();
            var type = ValroNex.Match3.Boosters.BoostersPack.BoosterPackType.Moves; // the one pack open from the start
            var price = world.Get<ValroNex.Match3.Boosters.BoosterShop>().GetPrice(type);
            // Leaves the player exactly one diamond more than the pack costs, so after one buy 1
            // remains, too few for a second.
            user.SpendDiamonds(user.Diamonds, "test");
            user.AddDiamonds(price + 1, "test");
            var shop = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.UI.BoosterShopPanel>();

            Tap.On(world.View.GetBuildingByType(BuildingType.PuppyHouse).gameObject);
            Assert.True(shop.IsShown);
            // PassiveLineBombs is used as a pack still locked at this level.
            var locked = shop.GetShopElement(ValroNex.Match3.Boosters.BoostersPack.BoosterPackType.PassiveLineBombs).transform;
            Assert.True(locked.Find("Inactive").gameObject.activeSelf);
            Assert.Equal("Opens at level 23", locked.Find("Inactive/Message").GetComponent<UnityEngine.UI.Text>().text);
            var buy = shop.GetShopElement(type).transform.Find("Active/BuyButton").gameObject;
            Tap.On(buy);
            Assert.Equal(1, user.Diamonds);
            Assert.Equal(1, inventary.GetBoosterCount(ValroNex.Match3.Boosters.Info.BoosterType.Moves));

            // The second buy is refused: diamonds and boosters stay as they were, and the mini
            // bank window opens instead.
            Tap.On(buy);
            world.Run(() => false, 0.5f);
            Assert.Equal(1, user.Diamonds);
            Assert.Equal(1, inventary.GetBoosterCount(ValroNex.Match3.Boosters.Info.BoosterType.Moves));
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ValroNex.Bank.BankWindow>(), w => w.name.StartsWith("MiniBankWindow"));

            world.Run(() => false, 2f); // the camera settles on the puppies
            Tap.On(shop, "Content/Close");
            Assert.False(shop.IsShown);
        }

        [Fact]
        public void HudButtonsOpenTheirWindowsWhichCloseByTheirButtons()
        {
            ToLevel(world, 2); // the farm quests button shows from the quests' unlock level
            // Windows are found by name prefix, since Unity names spawned copies with a "(Clone)"
            // suffix; gives null when none is open.
            Func<string, WindowBehaviour> open = name => UnityEngine.Object.FindObjectsOfType<WindowBehaviour>().FirstOrDefault(w => w.name.StartsWith(name));
            var hud = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.UI.FarmPanel>();
            Assert.True(world.Run(() => hud.transform.Find("FarmQuestsPanel/AnimalsButton").gameObject.activeInHierarchy, 2f));
            // Each entry holds the HUD button path, the window's name prefix and its close button
            // path, split on spaces, so no path may contain a space.
            foreach (var hop in new[] { "SettingsButton Options Close", "OpenBankButton BankWindow Close", "ExperienceButton FarmUpdateWindow ExitButton", "LivesPanel Match3_NoLives Close", "FarmQuestsPanel/AnimalsButton FarmQuestsWindow closeButton" })
            {
                var names = hop.Split(' ');
                Tap.On(hud, names[0]);
                Assert.True(world.Run(() => open(names[1]) != null, 5f), names[1] + " did not open");
                Tap.On(open(names[1]), names[2]);
                Assert.True(world.Run(() => open(names[1]) == null, 5f), names[1] + " did not close");
            }
        }

        [Fact]
        public void LevelUpWindowOpensItsExitAsItsAnimationEndsAndPaysItsRewardOnClose()
        {
            var user = world.Get<UserController>();
            // Experience is raised to the threshold of the first level in the farm's table.
            var level = world.Get<ValroNex.Farm.Settings.FarmExperience>().GetExperienceLevels(user.NumberFarm)[0];
            // Adding threshold minus current lands exactly on it; with 120 needed and 30 held, 90
            // is added.
            user.AddExperience(level.Experience - user.Experience);
            user.ShowLevelUpWindow(); // nothing in the program calls it yet
            LevelUpWindow window = null;
            Assert.True(world.Run(() => (window = UnityEngine.Object.FindObjectOfType<LevelUpWindow>()) != null, 5f));
            // Diamonds are read before any close, so the check below counts only what the close
            // pays.
            var diamonds = user.Diamonds;
            Tap.On(window, "Exit"); // still shut while the window's show animation plays
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<LevelUpWindow>());
            // Two seconds let the show animation end so the exit opens.
            world.Run(() => false, 2f);
            Tap.On(window, "Exit");
            Assert.True(world.Run(() => UnityEngine.Object.FindObjectOfType<LevelUpWindow>() == null, 5f));
            Assert.Equal(diamonds + level.RewardDiamonds, user.Diamonds);
        }

        [Fact]
        public void HeartsAreGeneratedOncePerTimetableSlot()
        {
            // Hearts come from level 3.
            ToLevel(world, 3);
            var hearts = world.Get<ValroNex.Farm.HeartsGenerator>();
            // Tomorrow's date, so the server times set below lie ahead of the real clock.
            var day = DateTime.UtcNow.Date.AddDays(1);
            // 8:00 gives no heart. 10:00 gives one, and asking again at the same time gives none.
            ServerTime(world, day.AddHours(8));
            Assert.Equal(0, hearts.GetGeneratedHearts());

            ServerTime(world, day.AddHours(10));
            Assert.Equal(1, hearts.GetGeneratedHearts());
            Assert.Equal(0, hearts.GetGeneratedHearts());
        }
    }
}
