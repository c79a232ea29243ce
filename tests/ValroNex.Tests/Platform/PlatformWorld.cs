using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ValroNex.Tests.Platform
{
    // The program as it starts: Program.Boot (own game server, data in a temp folder) until the Farm scene runs.
    public sealed class PlatformWorld : IDisposable
    {
        private class Dep<T>
        {
            [Dependency] public T value;
        }

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"));
        public GameServer Server { get; private set; }
        private readonly Action onBoot;

        public PlatformWorld()
        {
            Start();
        }

        // onBoot runs after the boot, before the first frame: as a build with other data would start.
        public PlatformWorld(string dataPath, Action onBoot)
        {
            DataPath = dataPath;
            this.onBoot = onBoot;
            Start();
        }

        public T Get<T>() { var d = new Dep<T>(); Core.BuildUp(d); return d.value; }

        public bool Run(Func<bool> done, float seconds = 30f, float dt = 0.05f)
        {
            for (var t = 0f; t < seconds && !done(); t += dt)
            {
                HeadlessPlayer.Frame(dt);
            }
            return done();
        }

        // Quits as the app does (Core stops and saves), then the program starts again on the same data.
        public void Restart(bool toFarm = true)
        {
            Stop();
            Start(toFarm);
        }

        private void Start(bool toFarm = true)
        {
            var watch = Stopwatch.StartNew();
            // Each boot stands for a new process: the loader's first start keeps the cheat menu (DontDestroyOnLoad).
            typeof(ValroNex.AssetBundles.Loader).GetField("IsFirstStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
            while (Server == null)
            {
                HeadlessPlayer.Reset();
                Server = ValroNex.Start.Program.Boot(DataPath);
                if (Server == null)
                {
                    Assert.True(watch.Elapsed.TotalSeconds < 300, "the game server's port stays taken");
                    Thread.Sleep(500); // another run holds the server's port
                }
            }
            onBoot?.Invoke();
            if (!toFarm)
            {
                return;
            }
            watch.Restart();
            while (SceneManager.GetActiveScene().name != "Farm" && watch.Elapsed.TotalSeconds < 60)
            {
                HeadlessPlayer.Frame(0.05f);
                Thread.Sleep(1);
            }
            var scene = SceneManager.GetActiveScene().name;
            if (scene != "Farm")
            {
                Stop(); // the constructor fails: Dispose will not free the server's port
            }
            Assert.Equal("Farm", scene);
            Run(() => false, 0.5f);
        }

        private void Stop()
        {
            Application.Quit();
            HeadlessPlayer.Frame(0.02f);
            HeadlessPlayer.Reset();
            Server?.Stop();
            Server = null;
        }

        public void Dispose()
        {
            Stop();
            lorvozaPurchase.PaymentsEnabled = false;
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
