/*
 * Builds a temporary build whose Resources lack the farm settings, a content folder that
 * ContentServer serves with one bundle and a manifest, and a data folder whose StreamingAssets
 * manifest lists that bundle without a hash. It then boots PlatformWorld and restarts it, counting
 * the server's requests for the bundle at each step. The first boot fetches the bundle, and a boot
 * whose cached copy has the server's hash does not fetch it. A new hash is fetched again. With the
 * server stopped and the cache deleted, the no-internet window shows and the farm never loads.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using ValroNex.AssetBundles;
using ValroNex.Farm.Settings;
using Xunit;

namespace ValroNex.Tests.Platform
{
    // A build whose base content is not in its Resources: the boot fetches it from the content server.
    [Collection("HeadlessPlayer")]
    public class ContentTests
    {
        /// <summary>
        /// The bundle's key is also its relative path, both in the content folder and in both
        /// manifests, so the server's request count for it covers every fetch.
        /// </summary>
        private const string Bundle = "farm/base_db";

        /// <summary>
        /// Only hashKey differs between calls, so writing "2" after "1" is what lets the next boot
        /// see a new version on the server.
        /// </summary>
        private static void WriteManifest(string folder, string hash)
        {
            File.WriteAllText(Path.Combine(folder, "manifest.json"),
                "{\"version\":\"1.3.2\",\"bundles\":[{\"key\":\"" + Bundle + "\",\"path\":\"" + Bundle + "\",\"hashKey\":\"" + hash + "\",\"sagaLevel\":1}]}");
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so the shipped
        /// Resources folder is found from the test's own location and not from the working
        /// directory.
        /// </summary>
        private static string ShippedResources([CallerFilePath] string source = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..", "..", "002_ValroNex", "Resources"));
        }

        [Fact]
        public void MissingContentIsFetchedAndFetchedAgainOnANewHash_UnreachableServerShowsNoInternetWindow()
        {
            // A fresh Guid per run keeps this run's Resources, content and data folders apart from
            // any other run's.
            var root = Path.Combine(Path.GetTempPath(), "content-tests-" + Guid.NewGuid().ToString("N"));
            var resources = Path.Combine(root, "Resources");
            var content = Path.Combine(root, "content");
            var data = Path.Combine(root, "data");
            var shipped = ShippedResources();
            ContentServer server = null;
            var exceptions = new System.Collections.Generic.List<string>();
            // Only exceptions are kept, for the check against the loader card after the first
            // boot.
            Application.LogCallback log = (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text + stack); };
            Application.logMessageReceived += log;
            try
            {
                // The copy keeps every relative path, so it differs from the shipped set only by
                // the file deleted next.
                foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
                {
                    var copy = Path.Combine(resources, Path.GetRelativePath(shipped, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
                // With Farm.json gone from Resources, the farm settings can only come from the
                // bundle, which is what forces the first fetch.
                File.Delete(Path.Combine(resources, "GameDesign", "Farm.json"));
                Directory.CreateDirectory(Path.Combine(content, "farm"));
                Directory.CreateDirectory(Path.Combine(data, "StreamingAssets"));
                File.WriteAllText(Path.Combine(content, Bundle), "{\"name\":\"" + Bundle + "\",\"assets\":{\"Assets/Resources/GameDesign/Farm.asset\":\"Farm/FarmSettings\"}}");
                WriteManifest(content, "1");
                // The local manifest carries no hashKey, so it cannot match the server's and the
                // first boot must fetch.
                File.WriteAllText(Path.Combine(data, "StreamingAssets", "manifest.json"),
                    "{\"version\":\"1.3.2\",\"bundles\":[{\"key\":\"" + Bundle + "\",\"path\":\"" + Bundle + "\",\"sagaLevel\":1}]}");

                server = new ContentServer(content);
                // The config is read from the full shipped set here, and its asset bundle URL
                // gives the port the server listens on so the client reaches it; the boot hook
                // then switches to the stripped copy.
                HeadlessPlayer.ResourcesPath = shipped;
                server.Start(new Uri(Resources.Load<Discord.Config>(Discord.Core.ConfigName).AssetBundleLoader.Url).Port);
                Action onBoot = () =>
                {
                    HeadlessPlayer.ResourcesPath = resources;
                    // The manager lives as long as the process does; each boot here stands for a new process.
                    typeof(AssetBundleManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                };
                using (var world = new PlatformWorld(data, onBoot))
                {
                    // One request after the first boot shows that the missing content was fetched
                    // exactly once.
                    Assert.Equal(1, server.Requests(Bundle));
                    Assert.DoesNotContain(exceptions, e => e.Contains("LoaderCard")); // the card game while content loads
                    // Loading the settings from the bundle shows that the fetched copy supplies
                    // what Resources lacks.
                    Assert.NotNull(AssetBundleManager.Instance.ResourceLoad<FarmSettings>("GameDesign/Farm", Bundle));

                    world.Restart();
                    Assert.Equal(1, server.Requests(Bundle)); // the cached copy has the server's hash

                    WriteManifest(content, "2");
                    world.Restart();
                    Assert.Equal(2, server.Requests(Bundle));

                    server.Stop();
                    // Deleting the cached bundles leaves nothing local that could satisfy the boot
                    // once the server is down.
                    Directory.Delete(Path.Combine(data, "AssetBundles"), true);
                    world.Restart(false);
                    Assert.True(world.Run(() => UnityEngine.Object.FindObjectsOfType<NoInternetStandaloneWindow>().Any(), 30f));
                    Assert.NotEqual("Farm", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                }
            }
            finally
            {
                // The handler is removed and the server stopped before the root is deleted, even
                // when an assertion above failed.
                Application.logMessageReceived -= log;
                server?.Stop();
                if (Directory.Exists(root))
                {
                    Directory.Delete(root, true);
                }
            }
        }
    }
}
