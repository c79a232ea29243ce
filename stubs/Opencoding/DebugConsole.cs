// Stand-in for the Opencoding debug console: its log, visibility and the reader that runs typed command lines on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Opencoding.CommandHandlerSystem;
using UnityEngine;

namespace Opencoding.Console
{
    public class DebugConsole : MonoBehaviour
    {
        private static readonly List<string> log = new List<string>();
        private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        private static DebugConsole instance;

        static DebugConsole()
        {
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                lock (log)
                {
                    if (log.Count >= 2000)
                        log.RemoveAt(0);
                    log.Add($"{DateTime.Now:HH:mm:ss} [{type}] {condition}" + (type == LogType.Log ? "" : "\n" + stackTrace));
                }
            };
        }

        public static DebugConsole Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("DebugConsole") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<DebugConsole>();
                }
                return instance;
            }
        }

        private static bool isVisible;
        public static bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible && !value && ConsoleAboutToClose != null && !ConsoleAboutToClose())
                    return;
                isVisible = value;
            }
        }

        public static Func<bool> ConsoleAboutToClose { get; set; }

        public void ExportLog(string path, bool includeStackTraces = true)
        {
            var sb = new System.Text.StringBuilder("<html><body><pre>\n");
            lock (log)
            {
                foreach (var entry in log)
                    sb.AppendLine(WebUtility.HtmlEncode(includeStackTraces ? entry : entry.Split('\n')[0]));
            }
            File.WriteAllText(path, sb.Append("</pre></body></html>\n").ToString());
        }

        // Reads command lines on a background thread; each frame runs those that arrived, and the end of input quits the application.
        public static void ReadLinesFrom(TextReader reader)
        {
            _ = Instance;
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        lines.Enqueue(line);
                }
                catch (Exception e)
                {
                    lines.Enqueue("#" + e.Message);
                }
                lines.Enqueue(null);
            }) { IsBackground = true, Name = "DebugConsole input" }.Start();
        }

        // The console's prefab sits in the first scene: one instance, kept across scenes.
        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Update()
        {
            while (lines.TryDequeue(out var line))
            {
                if (line == null)
                {
                    Application.Quit();
                    return;
                }
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Debug.Log("> " + line);
                CommandHandlers.Execute(line);
            }
        }
    }

    // Imported under this name by the callers (check.cs); none of its members is called.
    public static class Logger { }
}
