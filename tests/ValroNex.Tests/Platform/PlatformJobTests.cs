/*
 * Each test works on a fresh PlatformWorld, which is created by the field initializer when xUnit
 * builds the class for that test and disposed after it. Tests fetch services through world.Get,
 * advance simulated frames with world.Run or HeadlessPlayer.Frame, and check results through
 * service state, scene objects, captured log lines or the world's server records. PoolProbe counts
 * the pool's get and put callbacks for the pooling test. The shared collection keeps these tests
 * from running in parallel with others that use the headless player.
 */
using System.Linq;
using System.Reflection;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValroNex.App;
using ValroNex.Audio;
using ValroNex.Bank;
using ValroNex.Farm.Settings;
using ValroNex.GameObjectPooling;
using ValroNex.SceneLoading;
using ValroNex.Social;
using ValroNex.UI;
using ValroNex.User;
using ValroNex.User.Containers;
using Xunit;

namespace ValroNex.Tests.Platform
{
    public class PoolProbe : MonoBehaviour, PooledObject
    {
        /// <summary>
        /// Counters raised by the pool's callbacks, read together at the end of the pooling test.
        /// </summary>
        public int got, put;
        public void OnGetFromObjectPool() { got++; }
        public void OnPutIntoObjectPool() { put++; }
    }

    [Collection("HeadlessPlayer")]
    public class PlatformJobTests : System.IDisposable
    {
        /// <summary>
        /// xUnit constructs this class once per test, so every test boots its own world, and
        /// Dispose tears it down afterwards.
        /// </summary>
        private readonly PlatformWorld world = new PlatformWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        /// <summary>
        /// Takes the first active Button with that name and returns false instead of asserting, so
        /// each caller decides whether a missing button fails the test.
        /// </summary>
        private static bool Click(string buttonName)
        {
            var button = Object.FindObjectsOfType<UnityEngine.UI.Button>().FirstOrDefault(b => b.name == buttonName && b.gameObject.activeInHierarchy);
            if (button == null)
            {
                return false;
            }
            Tap.On(button.gameObject);
            return true;
        }

        [Fact]
        public void DiamondsAddAndSpend_SpendingMoreThanHeldOpensMiniBankAndSpendsNothing()
        {
            var user = world.Get<UserController>();
            var start = user.Diamonds;
            user.AddDiamonds(7, "test");
            Assert.Equal(start + 7, user.Diamonds);
            // Spending exactly the amount held succeeds and leaves zero; e.g. start 3 plus 7 gives
            // 10, and spending 10 leaves 0.
            Assert.True(user.SpendDiamonds(start + 7, "test"));
            Assert.Equal(0, user.Diamonds);

            bool? spent = null;
            // A spend larger than the balance returns false at once, and after half a second its
            // callback still has not run and nothing was taken.
            Assert.False(user.SpendDiamonds(5, "test", ok => spent = ok));
            world.Run(() => false, 0.5f);
            Assert.Equal(0, user.Diamonds);
            Assert.Null(spent);
            // A prefix match is used because Unity appends "(Clone)" to the names of instantiated
            // objects.
            Assert.NotNull(Object.FindObjectsOfType<BankWindow>().FirstOrDefault(w => w.name.StartsWith("MiniBankWindow")));
        }

        [Fact]
        public void BankPurchase_UnpaidGrantsNothing_PaidGrantsBankSettingsDiamondsAndCompletesTheSpend()
        {
            var user = world.Get<UserController>();
            // Emptying the balance makes the pending spend of 5 below open the mini bank and wait.
            user.SpendDiamonds(user.Diamonds, "test");
            bool? spent = null;
            user.SpendDiamonds(5, "test", ok => spent = ok);
            world.Run(() => false, 0.5f);

            // This first purchase is made before lorvozaPurchase.PaymentsEnabled is set, and the
            // test expects it to grant nothing and open a system window.
            Assert.True(Click("Diamond_1"));
            world.Run(() => false, 0.5f);
            Assert.Equal(0, user.Diamonds);
            Assert.Null(spent);
            Assert.NotEmpty(Object.FindObjectsOfType<SystemWindow>());
            Assert.True(Click("Submit")); // the failure window stands over the mini bank until the player closes it
            world.Run(() => false, 0.5f);

            // After this, the same lot pays out: the lot's diamonds arrive, the waiting spend of 5
            // completes and its callback gets true; e.g. a lot of 100 leaves 95.
            lorvozaPurchase.PaymentsEnabled = true;
            Assert.True(Click("Diamond_1"));
            world.Run(() => false, 0.5f);
            var lot = world.Get<BankSettings>().GetDiamondLot(BankKey.Diamond_1);
            Assert.Equal(true, spent);
            Assert.Equal(lot.realDiamondsNumber - 5, user.Diamonds);
        }

        [Fact]
        public void ExperiencePastLevelLimitRaisesLevel()
        {
            var user = world.Get<UserController>();
            var levels = world.Get<FarmExperience>().GetExperienceLevels(user.NumberFarm);
            var level = user.ExpLevel;
            Assert.False(user.AddExperience(0));
            // levels[level] holds the threshold for leaving the current level, so adding exactly
            // the gap crosses it; e.g. 100 of 120 adds 20, and the new level's minimum becomes
            // 120.
            Assert.True(user.AddExperience(levels[level].Experience - user.Experience));
            Assert.Equal(level + 1, user.ExpLevel);
            Assert.Equal(levels[level].Experience, user.MinExperience);
        }

        [Fact]
        public void QuitSchedulesEachNotificationOnceAndNoneInThePast()
        {
            var saga = world.Get<ValroNex.Saga.SagaModificator>();
            while (saga.ProceedLevel < 2)
            {
                // Reaching saga level 2 is what makes both the daily bonus and daily quest
                // notifications apply.
                saga.GoToNext(); // daily quests unlocked, none generated yet; the daily bonus never taken
            }
            var scheduled = new System.Collections.Generic.List<string>();
            // Exceptions are captured along with notification lines, so any exception during quit
            // adds an entry and breaks the equality below.
            Application.LogCallback log = (text, stack, type) => { if (text.StartsWith("Local notification") || type == LogType.Exception) scheduled.Add(text); };
            Application.logMessageReceived += log;
            // The one-second slack lets a time printed for the current moment still count as not
            // in the past.
            var now = System.DateTime.Now.AddSeconds(-1);
            Application.Quit();
            // A single frame after Quit lets the quit handlers run and log their scheduling.
            HeadlessPlayer.Frame(0.02f);
            Application.logMessageReceived -= log;

            // The type is the first quoted word of a line; lines with no quote, such as
            // exceptions, stay whole and so fail the comparison.
            var types = scheduled.Select(line => line.Contains('\'') ? line.Split('\'')[1] : line).ToList();
            // Sorting before comparing checks that each of the two types appears exactly once,
            // whatever order they were scheduled in.
            Assert.Equal(new[] { "dailybonus_ready", "new_daily_quests" }, types.OrderBy(t => t));
            // The fire time is the text after " for ", and each one must be at or after the start
            // time.
            Assert.All(scheduled, line => Assert.True(System.DateTime.Parse(line.Substring(line.IndexOf(" for ") + 5)) >= now, line));
        }

        [Fact]
        public void QuitSchedulesTheDailyQuestsLastHourNotificationOneHourBeforeNewQuests()
        {
            var saga = world.Get<ValroNex.Saga.SagaModificator>();
            while (saga.ProceedLevel < 2)
            {
                saga.GoToNext();
            }
            // The restart is what generates the quests and starts their timer, which the last-hour
            // notification is computed from.
            world.Restart(); // the farm generates the daily quests and starts their timer
            var quests = world.Get<ValroNex.DailyQuests.DailyQuestController>();
            Assert.True(world.Run(() => quests.QuestsReady, 5f));
            var scheduled = new System.Collections.Generic.List<string>();
            Application.LogCallback log = (text, stack, type) => { if (text.Contains("'one_hour_for_daily_quest'") || text.Contains("'new_daily_quests'")) scheduled.Add(text); };
            Application.logMessageReceived += log;
            Application.Quit();
            HeadlessPlayer.Frame(0.02f);
            Application.logMessageReceived -= log;

            // Single fails the test if either type is scheduled twice or not at all.
            System.Func<string, System.DateTime> fireTime = type => System.DateTime.Parse(scheduled.Single(line => line.Contains(type)).Split(new[] { " for " }, System.StringSplitOptions.None)[1]);
            var beforeNewQuests = fireTime("'new_daily_quests'") - fireTime("'one_hour_for_daily_quest'");
            // One minute either way allows for the seconds that pass between scheduling the two
            // notifications.
            Assert.InRange(beforeNewQuests.TotalMinutes, 59, 61);
        }

        [Fact]
        public void CheatMenuButtonsPressedOnTheFarmRunTheirModule()
        {
            var match3 = world.Get<ValroNex.Match3.IMatch3Controller>();
            var level = world.Get<ValroNex.Saga.SagaInfo>().ProceedLevel;
            foreach (var label in new[] { "", "Progress", ">", "Set level" }) // the menu's button, a module, its cheats
            {
                HeadlessPlayer.PressGUIButton(label);
                world.Run(() => false, 0.1f);
            }
            Assert.True(world.Run(() => Object.FindObjectOfType<ValroNex.Match3.Match3LevelWindow>() != null, 5f));
            // The "Set level" cheat is expected to start the level after the saga's current one.
            Assert.Equal(level + 1, match3.StartedLevel.Index);
        }

        [Fact]
        public void AudioTogglesAreSavedAndReadBack()
        {
            var audio = world.Get<AudioManager>();
            Assert.True(audio.MusicEnabled && audio.SoundsEnabled);
            audio.MusicEnabled = false;
            // After the restart the manager is fetched again, so the toggles are read back from
            // saved data rather than from the old instance.
            world.Restart();
            audio = world.Get<AudioManager>();
            Assert.False(audio.MusicEnabled);
            Assert.True(audio.SoundsEnabled);
        }

        [Fact]
        public void ConsoleCommandOfCheatModuleRuns_WrongOneIsReported()
        {
            var user = world.Get<UserController>();
            var start = user.Diamonds;
            Assert.True(CommandHandlers.Execute("AddDiamonds 25"));
            Assert.Equal(start + 25, user.Diamonds);

            string warning = null;
            Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Warning) warning = text; };
            // An unknown command returns false and logs a warning that names it.
            Assert.False(CommandHandlers.Execute("AddDiamondz 25"));
            Assert.Contains("AddDiamondz", warning);
            // A command with an argument that does not parse also returns false and leaves the
            // balance at start plus 25.
            Assert.False(CommandHandlers.Execute("AddDiamonds many"));
            Assert.Equal(start + 25, user.Diamonds);
        }

        [Fact]
        public void CommandExceptionOutsideDeveloperModeIsSentAsCrashLog()
        {
            // The shipped config is in developer mode; the listener reads that once, so the test turns it to a release build's.
            var enabled = typeof(ExceptionListener).GetField("enabled", BindingFlags.NonPublic | BindingFlags.Instance);
            enabled.SetValue(ExceptionListener.Instance, true);
            try
            {
                Assert.False(CommandHandlers.Execute("ThrowException"));
                // The crash log is counted on the world's server, so the exception must travel
                // from the listener over to it.
                Assert.True(world.Run(() => world.Server.CrashLogs.Count > 0, 10f));
                Assert.Contains("Special exception for debugging", world.Server.CrashLogs[0]);
            }
            finally
            {
                // Restoring the field keeps the listener as the shipped config set it for whatever
                // runs next in this process.
                enabled.SetValue(ExceptionListener.Instance, false);
            }
        }

        [Fact]
        public void EmailSentToAUserWaitsUnreadAndReadingItAppliesItsAttachment()
        {
            var email = world.Get<ValroNex.Email.Email>();
            var mailbox = world.Get<ValroNex.Email.EmailInfo>();
            var me = world.Get<Discord.LoginInfo>().UserId;
            // The message to an unknown user must not reach this mailbox, so the count below is
            // exactly one.
            email.Send("no such user", "lost", null);
            email.Send(me, "gift", new ValroNex.Email.Attach { count = 1, name = "heart", type = "heart" });
            email.Update();
            Assert.True(world.Run(() => mailbox.GetCount() == 1, 30f)); // frames run faster than the server's real replies

            ValroNex.Email.MessageInfo applied = null;
            email.applyMessage += message => applied = message;
            email.MarkAsRead(1); // a new server numbers the messages it keeps from 1
            Assert.True(world.Run(() => applied != null, 30f));
            // After reading, the attachment's name and count, the sender and an empty mailbox are
            // all checked in one comparison.
            Assert.Equal(new object[] { "gift", "heart", 1, me, 0 }, new object[] { applied.text, applied.attach.name, applied.attach.count, applied.from.name, mailbox.GetCount() });
        }

        [Fact]
        public void SecondStartOnTheSameDataKeepsTheUserIdAndItsMailbox()
        {
            var me = world.Get<Discord.LoginInfo>().UserId;
            world.Get<ValroNex.Email.Email>().Send(me, "gift", null);
            // One second of frames gives the send time to reach the server before the restart.
            world.Run(() => false, 1f);
            world.Restart();
            Assert.Equal(me, world.Get<Discord.LoginInfo>().UserId);
            // Update asks for the mailbox again, so a count of one shows the message was kept for
            // the same user id.
            world.Get<ValroNex.Email.Email>().Update();
            Assert.True(world.Run(() => world.Get<ValroNex.Email.EmailInfo>().GetCount() == 1, 5f));
        }

        [Fact]
        public void SocialSignInAttachesTheAccountAndPaysTheConnectReward()
        {
            var social = world.Get<SocialController>();
            var user = world.Get<UserController>();
            var diamonds = user.Diamonds;
            Assert.False(social.IsLoggedIn);
            social.Login();
            // The reward flag is polled because the connect reward is paid only after the sign-in
            // completes over several frames.
            Assert.True(world.Run(() => user.IsTakenRewardLoginFB, 5f));
            Assert.True(social.IsLoggedIn);
            // After sign-in, the login's access token must equal lorvozaRave.currentRaveId().
            Assert.Equal(lorvozaRave.currentRaveId(), world.Get<Discord.LoginInfo>().AccessToken);
            // The reward amount comes from the user settings, so the check holds for whatever
            // value they ship.
            Assert.Equal(diamonds + world.Get<UserSettingsContainer>().FBLogginReward, user.Diamonds);
            Assert.NotEmpty(Object.FindObjectsOfType<ConnectFacebookReward>());
        }

        [Fact]
        public void SecondSocialSignInPaysNoSecondConnectReward()
        {
            var social = world.Get<SocialController>();
            var user = world.Get<UserController>();
            social.Login();
            Assert.True(world.Run(() => user.IsTakenRewardLoginFB, 5f));
            var diamonds = user.Diamonds;
            social.Login();
            // Two seconds of frames leave time for any late second payment to arrive before the
            // balance is compared.
            world.Run(() => false, 2f);
            Assert.Equal(diamonds, user.Diamonds);
        }

        [Fact]
        public void SceneLoaderLoadsSceneAndRaisesItsEvents()
        {
            var loader = world.Get<SceneLoader>();
            // Waiting for the boot's own load to end keeps that load's events out of the handlers
            // attached next.
            Assert.True(world.Run(() => !loader.IsAnySceneLoadingRightNow, 10f)); // the boot's own farm load ends
            string before = null, loaded = null, next = null;
            loader.BeforeSceneWillLoad += name => before = name;
            loader.OnLoadScene += name => loaded = name;
            loader.LoadScene("Farm", name => next = name);
            // The loading flag is already set when LoadScene returns, before any frame has run.
            Assert.True(loader.IsAnySceneLoadingRightNow);
            Assert.True(world.Run(() => !loader.IsAnySceneLoadingRightNow, 10f));
            Assert.Equal(new[] { "Farm", "Farm", "Farm" }, new[] { before, loaded, next });
            // Reloading the same scene makes Farm both the previous and the active scene.
            Assert.Equal("Farm", loader.PreviousSceneName);
            Assert.Equal("Farm", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PoolGivesStoredInstanceBackAndTellsItsParts()
        {
            var pool = world.Get<GameObjectPool>();
            var prefab = new GameObject("probe");
            prefab.AddComponent<PoolProbe>();
            // With nothing stored under the key, Get makes a new active instance from the prefab.
            var first = pool.Get("probe", prefab, null);
            Assert.True(first.activeSelf);
            Assert.False(pool.HasInstance("probe"));
            pool.Put(first);
            Assert.False(first.activeSelf);
            Assert.True(pool.HasInstance("probe"));
            var again = pool.Get("probe", prefab, null);
            Assert.Same(first, again);
            var probe = again.GetComponent<PoolProbe>();
            // Two gets and one put: the first instance was handed out twice and stored once.
            Assert.Equal(new[] { 2, 1 }, new[] { probe.got, probe.put });
        }
    }
}
