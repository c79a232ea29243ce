// The start: does the engine host's part for the game's scripts and no more. It sets the data and resources
// folders, starts the game server stand-in at the address the config asset gives, registers each scene's root
// objects (the prefabs under Resources/Scenes/<scene>), hands typed lines to the debug console, loads
// StartScene and runs the player loop until Application.Quit or the end of standard input.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Opencoding.Console;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ValroNex.Start
{
    public static class Program
    {
        public static readonly string[] SceneNames = { "StartScene", "Farm", "Match", "SnowAdventureEvent" };

        public static int Main(string[] args)
        {
            var server = Boot(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "PlayerData"));
            DebugConsole.ReadLinesFrom(Console.In);
            HeadlessPlayer.Run();
            if (server != null)
            {
                server.Stop();
            }
            return 0;
        }

        public static GameServer Boot(string dataPath)
        {
            HeadlessPlayer.DataPath = dataPath;
            HeadlessPlayer.ResourcesPath = ResourcesFolder();
            LoadGameAssemblies();
            foreach (var name in SceneNames)
            {
                var sceneName = name;
                HeadlessPlayer.RegisterScene(sceneName, () => CreateRootObjects(sceneName));
            }
            SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Scene " + scene.name + " loaded");
            var server = StartGameServer();
            SceneManager.LoadScene("StartScene");
            return server;
        }

        // The engine has every script assembly loaded before the first scene: prefabs and Core find their types in them.
        private static void LoadGameAssemblies()
        {
            var game = Assembly.Load("ValroNex");
            foreach (var reference in game.GetReferencedAssemblies())
            {
                Assembly.Load(reference);
            }
        }

        // The project's Resources folder, beside this file's folder in the source tree.
        private static string ResourcesFolder([CallerFilePath] string sourceFile = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sourceFile), "..", "Resources"));
        }

        private static void CreateRootObjects(string sceneName)
        {
            var prefabs = new System.Collections.Generic.List<GameObject>(Resources.LoadAll<GameObject>("Scenes/" + sceneName));
            var single = Resources.Load<GameObject>("Scenes/" + sceneName);
            if (single != null && !prefabs.Contains(single))
            {
                prefabs.Insert(0, single);
            }
            foreach (var prefab in prefabs)
            {
                UnityEngine.Object.Instantiate(prefab).name = prefab.name;
            }
        }

        private static GameServer StartGameServer()
        {
            var config = Resources.Load<Discord.Config>(Discord.Core.ConfigName);
            Uri url;
            if (config == null || !Uri.TryCreate(config.Rpc.ServerUrl, UriKind.Absolute, out url))
            {
                return null;
            }
            // The server's users and mailboxes outlive a start, as a real server's do.
            Directory.CreateDirectory(HeadlessPlayer.DataPath);
            var server = new GameServer { StateFile = Path.Combine(HeadlessPlayer.DataPath, "game-server.json") };
            try
            {
                server.Start(url.Port);
            }
            catch (System.Net.HttpListenerException e)
            {
                Debug.LogWarning("Game server not started at " + url + " (" + e.Message + "): using the one already there");
                return null;
            }
            return server;
        }
    }
}
