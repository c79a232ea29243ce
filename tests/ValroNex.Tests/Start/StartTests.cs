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
        }
    }
}
