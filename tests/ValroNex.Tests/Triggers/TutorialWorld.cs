using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValroNex.Triggers;
using Xunit;

namespace ValroNex.Tests.Triggers
{
    // The program as it boots (Core, game server stand-in, the farm scene, without the farm tutorial chain); optionally with extra trigger blocks
    // appended to the shipped database (a copy of Resources in a temp folder).
    public sealed class TutorialWorld : IDisposable
    {
        private class Dep<T>
        {
            [Dependency] public T value;
        }

        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "tutorial-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string resources;
        private GameServer server;

        public TutorialWorld(string extraBlocksJson = null)
        {
            if (extraBlocksJson != null)
            {
                resources = DataPath + "-res";
                var source = FindResources();
                foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(resources, Path.GetRelativePath(source, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                var db = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(resources, "triggers.json")));
                foreach (var block in Newtonsoft.Json.Linq.JArray.Parse(extraBlocksJson))
                {
                    ((Newtonsoft.Json.Linq.JArray)db["blocks"]).Add(block);
                }
                File.WriteAllText(Path.Combine(resources, "triggers.json"), db.ToString());
            }
            Boot();
        }

        private static string FindResources([System.Runtime.CompilerServices.CallerFilePath] string sourceFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "..", "002_ValroNex", "Resources"));
        }

        public TriggerSystem Triggers { get { return Get<TriggerSystem>(); } }

        public T Get<T>() { var d = new Dep<T>(); Core.BuildUp(d); return d.value; }

        public bool Run(Func<bool> done, float seconds = 10f, float dt = 0.05f)
        {
            for (var t = 0f; t < seconds && !done(); t += dt)
            {
                HeadlessPlayer.Frame(dt);
            }
            return done();
        }

        // Saves as the app does on quit, then a new Core reads the same data.
        public void Restart()
        {
            Application.Quit();
            HeadlessPlayer.Frame(0.02f);
            Stop();
            Boot();
        }

        private void Boot()
        {
            HeadlessPlayer.Reset();
            server = ValroNex.Start.Program.Boot(DataPath); // null when another run's game server already serves the port
            if (resources != null)
            {
                HeadlessPlayer.ResourcesPath = resources; // before the first frame loads StartScene and Core
            }
            var watch = Stopwatch.StartNew();
            while (SceneManager.GetActiveScene().name != "Farm" && watch.Elapsed.TotalSeconds < 60)
            {
                HeadlessPlayer.Frame(0.05f);
                Thread.Sleep(1);
            }
            Assert.Equal("Farm", SceneManager.GetActiveScene().name);
            // The farm's own tutorial chain is stopped: these tests drive the triggers and blocks themselves.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<ValroNex.Tutorial.FarmTutorialController>());
            UnityEngine.Object.FindObjectOfType<ValroNex.Tutorial.FarmTutorialPanel>().Hide(true);
            Run(() => false, 0.5f);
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
            foreach (var dir in new[] { DataPath, resources })
            {
                if (dir != null && Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
