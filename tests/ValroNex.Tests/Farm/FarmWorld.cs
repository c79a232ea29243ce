/*
 * Builds a headless copy of the game for one test. Start resets the headless player, points it at
 * a fresh temporary data folder and the game's Resources folder, and registers every scene as a
 * callback that instantiates that scene's prefabs. It then starts a local game server and runs
 * frames until the Core reports it was created. An optional callback runs after the Core starts
 * and before the farm loads, so a test can seed state; Reload then loads the farm and waits for
 * its FarmView. Restart quits and starts again on the same data folder, and Dispose stops
 * everything and deletes that folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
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
        /// <summary>
        /// Holder that Core.BuildUp fills through its public field; Get resolves any service with
        /// it.
        /// </summary>
        private class Dep<T>
        {
            [UnityDI.Dependency] public T value;
        }

        /// <summary>
        /// Same as Dep but resolves under the "MyFarm" key, which the Farm helper uses for objects
        /// registered for the farm.
        /// </summary>
        private class MyFarm<T>
        {
            [UnityDI.Dependency("MyFarm")] public T value;
        }

        /// <summary>
        /// One folder per world: the "N" format gives 32 hex digits with no dashes, so worlds never
        /// share saves, while Restart reuses it so saved data carries over.
        /// </summary>
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "farm-tests-" + Guid.NewGuid().ToString("N"));
        private GameServer server;

        public FarmWorld(Action<FarmWorld> beforeFarm = null)
        {
            Start(beforeFarm);
        }

        public FarmView View { get; private set; }

        // The farm as the buy tutorial leaves it (a new farm has no animals): the white sheep the player bought.
        public static void WithSheep(FarmWorld w)
        {
            w.Farm<FarmControllerAnimalHandler>().AddAnimal(new ValroNex.Farm.Info.AnimalState { Id = ValroNex.Farm.Info.AnimalState.GetNextAnimalId(), Type = ValroNex.Farm.Info.AnimalType.Sheep_White, Name = "Dolly" });
            w.Get<ValroNex.Triggers.TriggerSystem>().ChangeBlockStatus("tutorial_buy_animal", ValroNex.Triggers.BlockStatus.FINISHED);
        }

        public T Get<T>() { var d = new Dep<T>(); Core.BuildUp(d); return d.value; }

        public T Farm<T>() { var d = new MyFarm<T>(); Core.BuildUp(d); return d.value; }

        /// <summary>
        /// Advances simulated time in dt steps until done returns true or the time runs out, then
        /// checks done once more. With the defaults that is at most about 600 frames (30 / 0.05). A
        /// test calls Run(() =&gt; false, x) just to let x seconds pass.
        /// </summary>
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
            // Quit, then one frame, gives the save-on-quit handlers a chance to write the data
            // before Stop resets the player.
            Application.Quit();
            HeadlessPlayer.Frame(0.02f);
            Stop();
            Start(beforeFarm);
        }

        private void Start(Action<FarmWorld> beforeFarm)
        {
            HeadlessPlayer.Reset();
            HeadlessPlayer.DataPath = DataPath;
            HeadlessPlayer.ResourcesPath = ResourcesFolder();
            foreach (var name in ValroNex.Start.Program.SceneNames)
            {
                var scene = name;
                HeadlessPlayer.RegisterScene(scene, () =>
                {
                    // Loads the prefab at "Scenes/<name>" and every prefab under that folder. Load
                    // returns null when there is none, hence the check. The name is reset to drop
                    // Unity's "(Clone)" suffix, so lookups by object name still match.
                    foreach (var prefab in new[] { Resources.Load<GameObject>("Scenes/" + scene) }.Concat(Resources.LoadAll<GameObject>("Scenes/" + scene)))
                    {
                        if (prefab != null)
                        {
                            UnityEngine.Object.Instantiate(prefab).name = prefab.name;
                        }
                    }
                });
            }
            // When the port is already taken, the listener throws, and this world uses the server
            // that already answers on it.
            try
            {
                server = new GameServer();
                server.Start(17300);
            }
            catch (System.Net.HttpListenerException)
            {
                server = null; // another run's server answers on the port
            }
            var started = false;
            // The Core finishes only across frames, so frames run with a 1 ms sleep until the
            // callback fires or 30 seconds of real time, not simulated time, pass.
            Core.CreateCoreAsync(() => started = true);
            var watch = Stopwatch.StartNew();
            while (!started && watch.Elapsed.TotalSeconds < 30)
            {
                HeadlessPlayer.Frame(0.02f);
                Thread.Sleep(1);
            }
            Assert.True(started, "Core did not start");
            beforeFarm?.Invoke(this);
            Reload();
        }

        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time; the Resources folder is
        /// found three levels above its folder.
        /// </summary>
        private static string ResourcesFolder([CallerFilePath] string sourceFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", "..", "..", "002_ValroNex", "Resources"));
        }

        // The farm scene again, as after a match-3 level.
        public void Reload()
        {
            var loader = Get<ValroNex.SceneLoading.SceneLoader>();
            // The load must not start while another scene is still loading, so Reload waits for
            // the loader to be idle first.
            Assert.True(Run(() => !loader.IsAnySceneLoadingRightNow));
            var loaded = false;
            // The handler is attached before LoadMyFarm so the loaded event cannot be missed;
            // success needs both the event and "Farm" as the active scene.
            Farm<MyFarmLoader>().onFarmLoaded += () => loaded = true;
            Farm<MyFarmLoader>().LoadMyFarm();
            Run(() => false, 0.2f);
            Assert.True(Run(() => loaded && SceneManager.GetActiveScene().name == "Farm"), "Farm did not load");
            // The view is found only after the scene is active and must then finish its own
            // loading.
            View = UnityEngine.Object.FindObjectOfType<FarmView>();
            Assert.True(Run(() => View != null && View.IsLoaded), "FarmView did not load");
        }

        private void Stop()
        {
            HeadlessPlayer.Reset();
            // The server is null when another run's server answered, so there is nothing to stop.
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
