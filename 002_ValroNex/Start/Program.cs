// The start: does the engine host's part for the game's scripts and no more. It sets the data and resources
// folders, starts the game server stand-in at the address the config asset gives, registers each scene's root
// objects (the prefabs under Resources/Scenes/<scene>), hands typed lines to the debug console, loads
// StartScene and runs the player loop until Application.Quit or the end of standard input.
using System;
using System.IO;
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
            foreach (var name in SceneNames)
            {
                var sceneName = name;
                HeadlessPlayer.RegisterScene(sceneName, () => CreateRootObjects(sceneName));
            }
            var server = StartGameServer();
            SceneManager.LoadScene("StartScene");
            return server;
        }

        private static void CreateRootObjects(string sceneName)
        {
            foreach (var prefab in Resources.LoadAll<GameObject>("Scenes/" + sceneName))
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
            var server = new GameServer();
            server.Start(url.Port);
            return server;
        }
    }
}
