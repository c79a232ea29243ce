using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValroNex.Match3;
using ValroNex.UI;
using Xunit;

namespace ValroNex.Tests.Match3View
{
    // The program as it boots (Core, the game server stand-in, the farm), then a level started through IMatch3Controller.
    public sealed class Match3World : IDisposable
    {
        private class Dep<T>
        {
            [Dependency] public T value;
        }

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "m3view-tests-" + Guid.NewGuid().ToString("N"));
        private GameServer server;

        public Match3World()
        {
            HeadlessPlayer.Reset();
            server = ValroNex.Start.Program.Boot(DataPath);
            var watch = Stopwatch.StartNew();
            while (SceneManager.GetActiveScene().name != "Farm" && watch.Elapsed.TotalSeconds < 60)
            {
                HeadlessPlayer.Frame(0.05f);
                Thread.Sleep(1); // the login answers over HTTP
            }
            Assert.Equal("Farm", SceneManager.GetActiveScene().name);
            Wait(3f); // the scene loader's screen closes
        }

        public T Get<T>() { var d = new Dep<T>(); Core.BuildUp(d); return d.value; }

        public IMatch3Controller Match3 { get { return Get<IMatch3Controller>(); } }

        public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        public bool Run(Func<bool> done, float seconds = 30f, float dt = 0.05f)
        {
            for (var t = 0f; t < seconds && !done(); t += dt)
            {
                HeadlessPlayer.Frame(dt);
            }
            return done();
        }

        public void Wait(float seconds) { Run(() => false, seconds); }

        // The level window for level 1, as the farm's play button opens it.
        public Match3LevelWindow OpenLevelWindow(int index = 1)
        {
            Match3.StartLevel(new Match3Level(index), true);
            Assert.True(Run(() => Find<Match3LevelWindow>() != null, 5f), "Match3LevelWindow did not open");
            return Find<Match3LevelWindow>();
        }

        // Play in the level window, the Match scene loads and the level starts.
        public Match3GameController Play(Match3LevelWindow window)
        {
            Click(window.transform, "playButton");
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "Match" && Find<Match3GameController>() != null, 30f), "the Match scene did not load");
            var game = Find<Match3GameController>();
            Assert.True(Run(() => game.Field != null && game.IsFieldIdle, 30f), "the board did not settle");
            return game;
        }

        public static void Click(Transform root, string path)
        {
            var child = root.Find(path);
            Assert.True(child != null, path + " not found under " + root.name);
            child.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }

        public void Dispose()
        {
            HeadlessPlayer.Reset();
            server?.Stop();
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
