/*
 * Boots the program on a fresh data folder and steps the headless player at 1/30 second per frame
 * until the Farm scene is active. It then taps the buy tutorial's zone and expects exactly one
 * animal on the farm. Dispose resets the player, stops the server Boot returned and deletes the
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ValroNex.Tests.Start
{
    [Collection("HeadlessPlayer")]
    public class StartTests : IDisposable
    {
        /// <summary>
        /// xunit makes a new instance for each test, so each run gets its own GUID folder and reads
        /// no earlier save.
        /// </summary>
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
        private GameServer server;

        public void Dispose()
        {
            HeadlessPlayer.Reset();
            server?.Stop();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }
        }

        [Fact]
        public void BootReachesFarmScene()
        {
            HeadlessPlayer.Reset();
            server = ValroNex.Start.Program.Boot(dataPath);
            var watch = Stopwatch.StartNew();
            while (SceneManager.GetActiveScene().name != "Farm" && watch.Elapsed.TotalSeconds < 60)
            {
                HeadlessPlayer.Frame(1 / 30f);
                Thread.Sleep(1);
            }
            Assert.Equal("Farm", SceneManager.GetActiveScene().name);

            // a new game: the buy tutorial's first tap buys the sheep
            ValroNex.Farm.FarmView farm = null;
            GameObject zone = null;
            // The same stopwatch keeps running, so this wait ends 90 seconds after boot, not 90
            // seconds after the scene change.
            while ((zone == null || !zone.activeInHierarchy) && watch.Elapsed.TotalSeconds < 90)
            {
                HeadlessPlayer.Frame(1 / 30f);
                farm = UnityEngine.Object.FindObjectOfType<ValroNex.Farm.FarmView>();
                zone = UnityEngine.Object.FindObjectOfType<ValroNex.Tutorial.TutorialInteractionZone>()?.gameObject;
            }
            for (var i = 0; i < 30; i++) HeadlessPlayer.Frame(1 / 30f);
            Tap.On(zone);
            // This allows at most 90 frames, which is three seconds of game time, for the tap to
            // add the animal.
            for (var i = 0; i < 90 && farm.Animals.Count == 0; i++) HeadlessPlayer.Frame(1 / 30f);
            Assert.Single(farm.Animals);
        }
    }
}
