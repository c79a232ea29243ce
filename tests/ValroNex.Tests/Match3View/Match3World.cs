using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ValroNex.Match3;
using ValroNex.Match3.View;
using ValroNex.UI;
using Xunit;

namespace ValroNex.Tests.Match3View
{
    // The errors the program logs while it lives, and its warnings of a missing key (a sound).
    public sealed class Errors : IDisposable
    {
        public readonly List<string> List = new List<string>();

        public Errors() { Application.logMessageReceived += OnLog; }

        private void OnLog(string message, string stack, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || (type == LogType.Warning && message.Contains("was not found")))
                List.Add(message + " " + stack);
        }

        public override string ToString() { return string.Join("\n", List); }

        public void Dispose() { Application.logMessageReceived -= OnLog; }
    }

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

        // A new game's buy tutorial by taps: its zone buys the sheep, the name is confirmed, a tap zooms out.
        public void BuyTheSheep()
        {
            Assert.True(Run(() => Find<ValroNex.Tutorial.TutorialInteractionZone>() != null && Find<ValroNex.Tutorial.TutorialInteractionZone>().gameObject.activeInHierarchy, 10f), "no buy tutorial");
            Wait(1f);
            ValroNex.Tests.Tap.On(Find<ValroNex.Tutorial.TutorialInteractionZone>().gameObject);
            var panel = Find<ValroNex.Farm.UI.AnimalPanel>();
            var overlay = Find<EventInterceptionOverlay>();
            Assert.True(Run(() => panel.transform.Find("ChangeNamePanel").GetComponent<CanvasGroup>().alpha == 1f && !overlay.IsShowing, 10f), "the name panel did not show");
            Click(panel.transform, "ChangeNamePanel/ConfirmButton");
            Wait(2.5f);
            Click(overlay.transform, "Blocker");
            Wait(2f);
        }

        // The level window of the level the farm's play button offers, opened by a tap there.
        public Match3LevelWindow OpenFromTheFarm()
        {
            var button = Array.Find(UnityEngine.Object.FindObjectsOfType<ValroNex.Farm.UI.PlayMatch3Button>(), b => b.transform.parent.name == "FarmPanel");
            ValroNex.Tests.Tap.On(button.gameObject);
            Assert.True(Run(() => Find<Match3LevelWindow>() != null, 5f), "Match3LevelWindow did not open");
            return Find<Match3LevelWindow>();
        }

        // The level the farm's play button offers, won: Play in its window, the console's Match3Win, back on the farm.
        public void WinFromTheFarm(bool skipTutorial = true)
        {
            Play(OpenFromTheFarm());
            Wait(3f); // the level's goals show
            if (skipTutorial)
                Opencoding.CommandHandlerSystem.CommandHandlers.Execute("SkipTutorial");
            Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("Match3Win"));
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "Farm", 30f), "the farm did not load");
            Wait(3f); // the scene loader's screen closes
        }

        // A new game past its buy tutorial, back on the farm at saga `level` with every tutorial block finished but `blocks`.
        public void AtLevelWith(int level, params string[] blocks)
        {
            BuyTheSheep();
            var triggers = Get<ValroNex.Triggers.TriggerSystem>();
            foreach (var block in Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(HeadlessPlayer.ResourcesPath, "triggers.json")))["blocks"])
                if (Array.IndexOf(blocks, (string)block["key"]) < 0)
                    triggers.ChangeBlockStatus((string)block["key"], ValroNex.Triggers.BlockStatus.FINISHED);
            Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("LoadScene Farm"));
            Wait(1f);
            Assert.True(Run(() => SceneManager.GetActiveScene().name == "Farm" && Find<ValroNex.Farm.FarmView>().IsLoaded, 30f), "the farm did not load");
            Wait(3f);
            var saga = Get<ValroNex.Saga.SagaModificator>();
            while (saga.ProceedLevel < level)
                saga.GoToNext();
        }

        // Level 1 (or the given window's level) played past its tutorial, skipped from the console once its first step has shown.
        public Match3GameController PlayPastTutorial(Match3LevelWindow window = null)
        {
            var game = Play(window ?? OpenLevelWindow());
            Wait(1f);
            Assert.True(Opencoding.CommandHandlerSystem.CommandHandlers.Execute("SkipTutorial"));
            return game;
        }

        // A tap on a cell through the board's pointer handler, as the screen would send it.
        public static void Tap(Point cell)
        {
            var grid = Find<ViewController>().FieldGrid;
            var screen = Camera.main.WorldToScreenPoint(grid.FieldToWorld(cell));
            var data = new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { screenPosition = screen } };
            Find<Match3InputHandler>().OnPointerClick(data);
        }

        // Tap one chip then its neighbour, and wait for the board to settle.
        public void Swap(Match3GameController game, Point from, Point to)
        {
            Assert.True(Run(() => Find<Match3InputController>().AllowedInput, 10f), "the board takes no input");
            Tap(from);
            Tap(to);
            var idle = 0f; // idle for a few of the game loop's ticks: between two ticks a cascade may not have begun
            Assert.True(Run(() => (idle = game.IsFieldIdle ? idle + 0.05f : 0f) >= 0.5f, 30f), "the board did not settle after the swap");
        }

        // A swap of two neighbours that `lines` accepts (by default: lines up three of a type `wanted` accepts), or false.
        public static bool FindSwap(Field field, Func<ChipType, bool> wanted, out Point from, out Point to, Func<Point, Point, bool> lines = null)
        {
            lines = lines ?? ((a, b) => (wanted(field.Chips[a].Type) && Lines(field, field.Chips[a].Type, b, a))
                || (wanted(field.Chips[b].Type) && Lines(field, field.Chips[b].Type, a, b)));
            for (from = new Point(0, 0); from.x < field.SizeX; from.x++)
                for (from.y = 0; from.y < field.SizeY; from.y++)
                    foreach (var d in new[] { new Point(1, 0), new Point(0, 1) })
                    {
                        to = from + d;
                        if (field.IsSwapAllowed(from) && field.IsSwapAllowed(to)
                            && field.Chips[from].Type != field.Chips[to].Type && lines(from, to))
                            return true;
                    }
            to = from;
            return false;
        }

        public static bool Matches(Field field, Point a, Point b)
        {
            return Lines(field, field.Chips[a].Type, b, a) || Lines(field, field.Chips[b].Type, a, b);
        }

        // Whether a chip of `type` put at `at` (coming from `away`) stands in a line of three.
        private static bool Lines(Field field, ChipType type, Point at, Point away)
        {
            Func<int, int, int> run = (dx, dy) =>
            {
                var n = 0;
                for (var p = new Point(at.x + dx, at.y + dy); field.Contains(p) && p != away && field.Chips[p].Type == type && !field.Chips[p].IsBonus; p = new Point(p.x + dx, p.y + dy))
                    n++;
                return n;
            };
            return run(1, 0) + run(-1, 0) >= 2 || run(0, 1) + run(0, -1) >= 2;
        }

        public static void Click(Transform root, string path)
        {
            var child = root.Find(path);
            Assert.True(child != null, path + " not found under " + root.name);
            ValroNex.Tests.Tap.On(child.gameObject);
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
