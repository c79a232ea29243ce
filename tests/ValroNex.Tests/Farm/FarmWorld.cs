using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValroNex.Farm;
using Xunit;

namespace ValroNex.Tests.Farm
{
    // The farm as the program brings it up: the Core (with the game server stand-in), then "MyFarm" loads the Farm scene.
    public sealed class FarmWorld : IDisposable
    {
        private class Dep<T>
        {
            [Dependency] public T value;
        }

        private class MyFarm<T>
        {
            [Dependency("MyFarm")] public T value;
        }

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "farm-tests-" + Guid.NewGuid().ToString("N"));
        private GameServer server;

        public FarmWorld(Action<FarmWorld> beforeFarm = null)
        {
            Start(beforeFarm);
        }

        public FarmView View { get; private set; }

        public T Get<T>() { var d = new Dep<T>(); Core.BuildUp(d); return d.value; }

        public T Farm<T>() { var d = new MyFarm<T>(); Core.BuildUp(d); return d.value; }

        public bool Run(Func<bool> done, float seconds = 30f, float dt = 0.05f)
        {
            for (var t = 0f; t < seconds && !done(); t += dt)
            {
                HeadlessPlayer.Frame(dt);
            }
            return done();
        }

        // Saves as the app does on quit, then a new Core reads the same data.
        public void Restart(Action<FarmWorld> beforeFarm = null)
        {
            Application.Quit();
            HeadlessPlayer.Frame(0.02f);
            Stop();
            Start(beforeFarm);
        }

        private void Start(Action<FarmWorld> beforeFarm)
        {
            var watch = Stopwatch.StartNew();
            while (server == null)
            {
                HeadlessPlayer.Reset();
                try
                {
                    server = ValroNex.Start.Program.Boot(DataPath);
                }
                catch (System.Net.HttpListenerException) when (watch.Elapsed.TotalSeconds < 300)
                {
                    Thread.Sleep(500); // the server's port is taken by another run
                }
            }
            watch.Restart();
            while (SceneManager.GetActiveScene().name != "Farm" && watch.Elapsed.TotalSeconds < 60)
            {
                HeadlessPlayer.Frame(0.05f);
                Thread.Sleep(1);
            }
            Assert.Equal("Farm", SceneManager.GetActiveScene().name);
            View = UnityEngine.Object.FindObjectOfType<FarmView>();
            Assert.True(Run(() => View.IsLoaded), "FarmView did not load");
            if (beforeFarm != null)
            {
                beforeFarm(this);
                Reload();
            }
        }

        // The farm scene again, as after a match-3 level.
        public void Reload()
        {
            Farm<MyFarmLoader>().LoadMyFarm();
            Run(() => false, 0.2f);
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "Farm"));
            View = UnityEngine.Object.FindObjectOfType<FarmView>();
            Assert.True(Run(() => View != null && View.IsLoaded), "FarmView did not load");
        }

        private void Stop()
        {
            HeadlessPlayer.Reset();
            server?.Stop();
            server = null;
        }

        public void Dispose()
        {
            Stop();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
