/*
 * Tests that Core starts against the headless player, injects dependencies, saves controller data
 * on quit and logs in against a test game server. The constructor points the player's data and
 * resources paths at a fresh temp folder, and each test then writes a config there. StartCore asks
 * Core to start, builds up a Consumer and pumps frames until the start callback fires. Dispose
 * resets the player, stops any server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using Xunit;

namespace ValroNex.Tests.DiscordCore
{
    /// <summary>
    /// A singleton that counts its OnInjected calls; the build-up test expects exactly one, with
    /// its own Core and SerializationProvider dependencies filled.
    /// </summary>
    [InjectableObject(InjectableScope.Singleton)]
    public class InjectedProbe : IDependent
    {
        [Dependency] public Core core;
        [Dependency] public SerializationProvider serializationProvider;
        public int injectedCalls;

        public void OnInjected()
        {
            injectedCalls++;
        }
    }

    /// <summary>
    /// The saved data of CounterController; CreateDefaultState gives a count of 0.
    /// </summary>
    public class CounterState
    {
        public int count;
    }

    /// <summary>
    /// Stores its CounterState under the name "test_counter"; Count reads and writes that stored
    /// data directly, which is what the save-and-load test checks.
    /// </summary>
    [InjectableObject(InjectableScope.Singleton)]
    public class CounterController : DataController<CounterState>
    {
        protected override string componentName => "test_counter";
        protected override void Init() { }
        protected override CounterState CreateDefaultState() => new CounterState();

        public int Count
        {
            get => Data.count;
            set => Data.count = value;
        }
    }

    /// <summary>
    /// Not an injectable itself: Core.BuildUp fills its fields, and OnInjected sets the flag the
    /// first test checks.
    /// </summary>
    public class Consumer : IDependent
    {
        [Dependency] public InjectedProbe probe;
        [Dependency] public CounterController counter;
        [Dependency] public Auth auth;
        [Dependency] public LoginInfo loginInfo;
        public bool injected;

        public void OnInjected()
        {
            injected = true;
        }
    }

    [Collection("HeadlessPlayer")]
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder and no storage.db
        /// carries over between tests.
        /// </summary>
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "discord-tests-" + Guid.NewGuid().ToString("N"));
        private GameServer server;

        public CoreTests()
        {
            HeadlessPlayer.Reset();
            HeadlessPlayer.DataPath = dataPath;
            HeadlessPlayer.ResourcesPath = Path.Combine(dataPath, "Resources");
            // Matches the config.json that WriteConfig writes into the resources folder.
            Core.SetConfigName("config");
        }

        public void Dispose()
        {
            HeadlessPlayer.Reset();
            server?.Stop();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        // The config asset: empty server address = SilenceMode.
        private void WriteConfig(string serverUrl)
        {
            Directory.CreateDirectory(HeadlessPlayer.ResourcesPath);
            File.WriteAllText(Path.Combine(HeadlessPlayer.ResourcesPath, "config.json"),
                "{\"$type\":\"Discord.Config\",\"version\":{\"currentVersion\":\"1.0.0\"},\"rpc\":{\"serverUrl\":\"" + serverUrl + "\"}}");
        }

        /// <summary>
        /// Pumps 1/60-second frames with a 2 ms sleep until done holds or the wall-clock limit
        /// passes, then checks done once more so a condition met on the last frame still counts.
        /// </summary>
        private static bool RunUntil(Func<bool> done, double seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                HeadlessPlayer.Frame(1 / 60f);
                Thread.Sleep(2);
            }
            return done();
        }

        private static Consumer StartCore(Action<Consumer> beforeReady = null)
        {
            var started = false;
            Core.CreateCoreAsync(() => started = true);
            var consumer = new Consumer();
            Core.BuildUp(consumer);
            // Runs before any frame is pumped, so handlers and calls set here are in place before
            // start or login can finish.
            beforeReady?.Invoke(consumer);
            Assert.True(RunUntil(() => started), "Core did not start");
            return consumer;
        }

        [Fact]
        public void CoreBuildsUpInjectableObjects()
        {
            WriteConfig("");
            var consumer = StartCore();

            Assert.True(consumer.injected);
            Assert.NotNull(consumer.probe.core);
            Assert.IsType<JsonSerializationProvider>(consumer.probe.serializationProvider);
            Assert.Equal(1, consumer.probe.injectedCalls);
        }

        [Fact]
        public void DataControllerSavesOnStopAndLoadsInNextCore()
        {
            WriteConfig("");
            var first = StartCore();
            Assert.Equal(0, first.counter.Count);
            first.counter.Count = 7;
            // Quitting and running one frame must write storage.db into the data path.
            Application.Quit();
            HeadlessPlayer.Frame(1 / 60f);
            Assert.True(File.Exists(Path.Combine(dataPath, "storage.db")));

            // A reset gives a second Core with new controller instances, which must load the saved
            // 7.
            HeadlessPlayer.Reset();
            var second = StartCore();
            Assert.NotSame(first.counter, second.counter);
            Assert.Equal(7, second.counter.Count);
        }

        [Fact]
        public void LoginAgainstGameServerGivesUserId()
        {
            server = new GameServer();
            // The server's Url becomes the config's server address, so this Core does not start
            // silent.
            server.Start(FreePort());
            WriteConfig(server.Url);
            var loginCompleted = false;
            var consumer = StartCore(c =>
            {
                c.loginInfo.loginComplete += () => loginCompleted = true;
                c.auth.Login("access-token");
            });

            // Checked right after StartCore returns, so login must have finished by the time the
            // start callback fired.
            Assert.True(loginCompleted);
            Assert.False(string.IsNullOrEmpty(consumer.loginInfo.UserId));
            Assert.True(long.TryParse(consumer.loginInfo.UserId, out _));
        }

        /// <summary>
        /// Binds port 0 on loopback so the operating system picks an unused port, reads it back and
        /// releases it for the server.
        /// </summary>
        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
