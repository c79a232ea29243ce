// Part of the headless stand-in for the game engine: Application, Debug, PlayerPrefs, SystemInfo, Screen, Input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum StackTraceLogType { None, ScriptOnly, Full }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;
        static readonly Dictionary<LogType, StackTraceLogType> stackTraceTypes = new Dictionary<LogType, StackTraceLogType>();

        static string Dir(string p) { Directory.CreateDirectory(p); return p; }
        public static string persistentDataPath => Dir(HeadlessPlayer.DataPath);
        public static string temporaryCachePath => Dir(Path.Combine(HeadlessPlayer.DataPath, "Cache"));
        public static string streamingAssetsPath => Path.Combine(HeadlessPlayer.DataPath, "StreamingAssets");
        public static string dataPath => Path.Combine(HeadlessPlayer.DataPath, "Data");
        /// <summary>
        /// Always reports Android, never the editor and always playing, whereas Unity reports the
        /// platform the player really runs on and the real play state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused => !Player.quitDone;
        /// <summary>
        /// These can be set here and start from fixed defaults, whereas in Unity version,
        /// identifier, systemLanguage and internetReachability are read-only and come from the
        /// build and the device.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.valronex.farm";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() => Quit(0);
        /// <summary>
        /// As in Unity, any wantsToQuit handler that returns false cancels the quit; unlike Unity,
        /// the exit code is ignored and the call only sets Player.quitRequested.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(f => !f())) return;
            Player.quitRequested = true;
        }
        internal static void ClearEvents() { quitting = null; wantsToQuit = null; focusChanged = null; }
        internal static void RaiseQuitting() { try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
        internal static void RaiseFocus(bool f) => focusChanged?.Invoke(f);
        /// <summary>
        /// OpenURL only logs the address and ForceCrash only logs an error, whereas Unity opens the
        /// link or crashes the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void ForceCrash(int mode) => Debug.LogError("Application.ForceCrash(" + mode + ") requested");
        /// <summary>
        /// The setting is stored, but Debug in this stub never reads it; Unity uses it to decide
        /// how much stack trace each log type carries.
        /// </summary>
        public static void SetStackTraceLogType(LogType type, StackTraceLogType st) => stackTraceTypes[type] = st;
        public static StackTraceLogType GetStackTraceLogType(LogType type) => stackTraceTypes.TryGetValue(type, out var s) ? s : StackTraceLogType.ScriptOnly;

        internal static void RaiseLog(string condition, string stack, LogType type)
        {
            // Both events run on whichever thread logged, whereas Unity raises logMessageReceived
            // only on the main thread.
            try { logMessageReceived?.Invoke(condition, stack, type); logMessageReceivedThreaded?.Invoke(condition, stack, type); }
            catch (Exception e) { Console.Error.WriteLine("[log handler failed] " + e); }
        }
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }
    public interface ILogger : ILogHandler
    {
        bool logEnabled { get; set; }
        void Log(object message);
    }
    public class Logger : ILogger
    {
        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; } = true;
        public Logger(ILogHandler handler) { logHandler = handler; }
        public void Log(object message) => LogFormat(LogType.Log, null, "{0}", message);
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (logEnabled) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
    }

    public static class Debug
    {
        sealed class ConsoleHandler : ILogHandler
        {
            public void LogFormat(LogType t, Object context, string format, params object[] args) => Write(t, args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args), Environment.StackTrace);
            public void LogException(Exception e, Object context) => Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
        }
        public static ILogger unityLogger { get; } = new Logger(new ConsoleHandler());

        static readonly object gate = new object();
        /// <summary>
        /// Log messages go to standard output and other types to standard error, with a stack trace
        /// printed only for exceptions, where Unity writes to its player log.
        /// </summary>
        static void Write(LogType t, string msg, string stack)
        {
            lock (gate)
            {
                var w = t == LogType.Log ? Console.Out : Console.Error;
                var tag = t == LogType.Log ? "" : "[" + t + "] ";
                w.WriteLine(tag + msg);
                if (t == LogType.Exception) w.WriteLine(stack);
            }
            Application.RaiseLog(msg, stack, t);
        }
        static void Out(LogType t, object m) { if (unityLogger.logEnabled) Write(t, m?.ToString() ?? "Null", t == LogType.Log ? "" : Environment.StackTrace); }

        public static void Log(object message) => Out(LogType.Log, message);
        public static void Log(object message, Object context) => Out(LogType.Log, message);
        public static void LogWarning(object message) => Out(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Out(LogType.Warning, message);
        public static void LogError(object message) => Out(LogType.Error, message);
        public static void LogError(object message, Object context) => Out(LogType.Error, message);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context) { if (unityLogger.logEnabled) unityLogger.LogException(exception, context); }
        public static void LogFormat(string format, params object[] args) => Out(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogFormat(Object context, string format, params object[] args) => LogFormat(format, args);
        public static void LogWarningFormat(string format, params object[] args) => Out(LogType.Warning, string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => LogWarningFormat(format, args);
        public static void LogErrorFormat(string format, params object[] args) => Out(LogType.Error, string.Format(CultureInfo.InvariantCulture, format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => LogErrorFormat(format, args);
        public static void LogAssertion(object message) => Out(LogType.Assert, message);
        /// <summary>
        /// These asserts are always checked here, whereas Unity compiles Debug.Assert calls out
        /// unless UNITY_ASSERTIONS is defined.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) Out(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Out(LogType.Assert, message); }
        public static void Assert(bool condition, object message, Object context) => Assert(condition, message);
        /// <summary>
        /// The drawing methods and Break have empty bodies and do nothing here, while in the Unity
        /// editor they draw in the scene view or pause play.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0, bool depthTest = true) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;
        static string File_ => Path.Combine(HeadlessPlayer.DataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null && loadedFrom == File_) return data;
                loadedFrom = File_;
                data = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                {
                    try
                    {
                        var j = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(loadedFrom));
                        foreach (var p in j.Properties())
                            data[p.Name] = p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (object)(int)p.Value
                                : p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float ? (float)p.Value : (string)p.Value;
                    }
                    catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + loadedFrom + ": " + e.Message); }
                }
                return data;
            }
        }
        internal static void Reload() { data = null; }
        /// <summary>
        /// Every change is written to the JSON file at once, whereas Unity keeps changes in memory
        /// until Save or quit and uses the platform's own store.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out var v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save()
        {
            if (data == null) return;
            try
            {
                Directory.CreateDirectory(HeadlessPlayer.DataPath);
                File.WriteAllText(loadedFrom ?? File_, JsonConvert.SerializeObject(data, Formatting.Indented));
            }
            catch (Exception e) { Console.Error.WriteLine("PlayerPrefs: cannot save: " + e.Message); }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a random identifier kept in the device-id file and created on first read,
        /// whereas Unity derives it from the device.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(HeadlessPlayer.DataPath, "device-id");
                if (File.Exists(f)) return File.ReadAllText(f).Trim();
                var id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(HeadlessPlayer.DataPath);
                File.WriteAllText(f, id);
                return id;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920, portrait, at 420 dpi, whereas Unity reports the
        /// real display.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 420;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        /// <summary>
        /// No touches, keys or mouse buttons are ever reported and the mouse stays at zero, whereas
        /// Unity reads the real input devices; only the scroll delta comes from HeadlessPlayer.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => HeadlessPlayer.ScrollDelta;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKey(string name) => false;
        public static bool GetKeyDown(string name) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetButton(string name) => false;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
