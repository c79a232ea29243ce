// Part of the headless stand-in for the game engine: the player loop, lifecycle, coroutines and the host API.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class HeadlessPlayer
    {
        static string dataPath, resourcesPath;
        public static string DataPath
        {
            get => dataPath ??= Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
            set => dataPath = value;
        }
        public static string ResourcesPath
        {
            get
            {
                if (resourcesPath != null) return resourcesPath;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    var p = Path.Combine(d.FullName, "002_ValroNex", "Resources");
                    if (Directory.Exists(p)) return resourcesPath = p;
                }
                return resourcesPath = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
            }
            set { resourcesPath = value; Resources.ClearCache(); }
        }
        public static void RegisterScene(string name, Action build) => Player.RegisterScene(name, build);
        public static void Frame(float deltaTime) => Player.Frame(deltaTime);
        // The scroll wheel's movement that Input reports, as the host's mouse would; the host sets it back to zero.
        public static Vector2 ScrollDelta { get; set; }
        public static void Run() => Player.Run();
        public static void Reset() => Player.Reset();
        // Presses the immediate-mode button (GUI.Button) with this label in the next OnGUI pass.
        public static void PressGUIButton(string label) => GUI.pressNext = label;
    }

    internal static class Player
    {
        internal const string DontDestroyScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Action> pollers = new List<Action>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> loadedScenes = new List<string>();
        internal static string ActiveSceneName = "";
        internal static string loadingScene;
        internal static bool quitRequested, quitDone, inFrame;
        static float fixedAccumulator;
        static readonly HeadlessSyncContext syncContext = new HeadlessSyncContext();

        // ---------- registration ----------
        internal static void RegisterGameObject(GameObject g)
        {
            g.sceneName = loadingScene ?? ActiveSceneName;
            gameObjects.Add(g);
        }
        internal static IEnumerable<GameObject> Roots() => gameObjects.Where(g => !g.destroyed && g.transform.parentT is null);
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return scriptables.Where(s => !s.destroyed && type.IsInstanceOfType(s)).Concat(Resources.LoadedAssets().Where(type.IsInstanceOfType)).Distinct();
            if (type == typeof(GameObject) || type == typeof(Object))
                return gameObjects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).ToList();
            return gameObjects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).SelectMany(g => g.comps).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToList();
        }

        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) { Register(mb); Refresh(mb); }
            else EngineComponentAlive(c);
        }
        static void EngineComponentAlive(Component c)
        {
            if (c is Animator a) animators.Add(a);
            if (c is Camera cam) cameras.Add(cam);
            if (c.go.activeInHierarchy) Activated(c);
        }
        static void Activated(Component c)
        {
            if (c is Canvas cv) cv.Drive();
            else if (c is ParticleSystem ps && ps.playOnAwake && !ps.isPlaying) ps.Play(false);
            else if (c is AudioSource au && au.playOnAwake && au.enabled && au.clip != null && !au.isPlaying) au.Play();
        }
        static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            behaviours.Add(mb);
        }
        internal static void ScriptableCreated(ScriptableObject so)
        {
            scriptables.Add(so);
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        // brings cloned/loaded hierarchies to life
        internal static void BringToLife(GameObject root)
        {
            var all = root.Walk(true).ToList();
            foreach (var g in all) { g.isAsset = false; RegisterGameObject(g); }
            foreach (var g in all) foreach (var mb in g.comps.OfType<MonoBehaviour>()) Register(mb);
            foreach (var g in all) foreach (var a in g.comps.OfType<Animator>()) animators.Add(a);
            foreach (var g in all) foreach (var cam in g.comps.OfType<Camera>()) cameras.Add(cam);
            HierarchyActivationChanged(root);
        }

        internal static void HierarchyActivationChanged(GameObject g)
        {
            foreach (var x in g.Walk(true).ToList())
                foreach (var c in x.comps.ToList())
                {
                    if (c is MonoBehaviour mb) Refresh(mb);
                    else if (x.activeInHierarchy && !x.isAsset) Activated(c);
                    else if (c is ParticleSystem ps) ps.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
                }
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go is null || mb.go.isAsset || !mb.registered) return;
            bool active = mb.go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            bool enable = active && mb.m_Enabled;
            if (enable && !mb.enabledState)
            {
                mb.enabledState = true;
                if (!mb.started && !pendingStarts.Contains(mb)) pendingStarts.Add(mb);
                Call(mb, "OnEnable");
            }
            else if (!enable && mb.enabledState)
            {
                mb.enabledState = false;
                Call(mb, "OnDisable");
            }
            if (!active) StopCoroutines(mb, c => true);
        }

        // ---------- reflection calls ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            var key = (t, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject) && k != typeof(object); k = k.BaseType)
            {
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            return methodCache[key] = m;
        }
        internal static bool HasMethod(Object o, string name) => FindMethod(o.GetType(), name, 0) != null;
        internal static object Call(Object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(target, args.Length == 0 ? null : args);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }
        internal static bool SendMessage(MonoBehaviour mb, string name, object value)
        {
            var m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
            return true;
        }
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains(',') && !name.Contains('[')) name = name.Substring(0, name.IndexOf(',')).Trim();
            lock (typeCache)
            {
                if (typeCache.TryGetValue(name, out var t)) return t;
                var asms = AppDomain.CurrentDomain.GetAssemblies();
                t = asms.Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
                if (t == null)
                    t = asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                        .FirstOrDefault(x => x.FullName == name || x.FullName?.Replace('+', '.') == name || x.Name == name);
                return typeCache[name] = t;
            }
        }
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        // ---------- destroy ----------
        internal static void Destroy(Object o, float t)
        {
            if (Object.IsDead(o)) return;
            pendingDestroys.Add((o, t <= 0 ? -1 : Time.time + t));
        }
        internal static void DestroyImmediate(Object o)
        {
            if (Object.IsDead(o)) return;
            switch (o)
            {
                case GameObject g: DestroyGameObject(g); break;
                case Transform tr: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
                case Component c:
                    if (c is MonoBehaviour mb) KillBehaviour(mb, true, true);
                    c.destroyed = true;
                    c.go?.comps.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable"); Call(so, "OnDestroy");
                    so.destroyed = true; scriptables.Remove(so);
                    break;
                default: o.destroyed = true; break;
            }
        }
        static void DestroyGameObject(GameObject g)
        {
            var all = g.Walk(true).ToList();
            foreach (var x in all) x.destroyed = true;
            var mbs = all.SelectMany(x => x.comps.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in mbs) KillBehaviour(mb, true, false);
            foreach (var mb in mbs) KillBehaviour(mb, false, true);
            foreach (var x in all) foreach (var c in x.comps) c.destroyed = true;
            g.transform.parentT?.children.Remove(g.transform);
            g.transform.parentT = null;
            foreach (var x in all) gameObjects.Remove(x);
        }
        static void KillBehaviour(MonoBehaviour mb, bool disable, bool destroy)
        {
            if (disable && mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
            if (destroy)
            {
                StopCoroutines(mb, c => true);
                invokes.RemoveAll(i => i.target == mb);
                if (mb.awoken && !mb.go.isAsset) Call(mb, "OnDestroy");
                mb.destroyed = true;
                behaviours.Remove(mb);
                pendingStarts.Remove(mb);
            }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (Object.IsDead(owner) || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && !c.done && match(c)).ToList()) c.Stop();
        }

        // ---------- invoke ----------
        internal class InvokeEntry { public MonoBehaviour target; public string method; public float time, repeat; }
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
            => invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });

        // ---------- scenes ----------
        internal static void RegisterScene(string name, Action build)
        {
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
            sceneBuilders[name] = build;
        }
        internal static bool IsRegistered(string name) => sceneBuilders.ContainsKey(name);
        internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static void ProcessSceneLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var p = pendingLoads[0];
                if (p.op != null && !p.op.allowSceneActivation) { p.op.progress = 0.9f; return; }
                pendingLoads.RemoveAt(0);
                LoadSceneNow(p.name, p.mode);
                p.op?.Complete();
            }
        }
        internal static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            if (!sceneBuilders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            var old = new Scene(ActiveSceneName);
            if (mode == LoadSceneMode.Single)
            {
                var unloaded = loadedScenes.ToList();
                foreach (var g in Roots().Where(g => g.sceneName != DontDestroyScene).ToList()) DestroyImmediate(g);
                loadedScenes.Clear();
                foreach (var s in unloaded) SceneManager.RaiseUnloaded(new Scene(s));
            }
            loadedScenes.Remove(name);
            loadedScenes.Add(name);
            if (mode == LoadSceneMode.Single) ActiveSceneName = name;
            var prevLoading = loadingScene;
            loadingScene = name;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { loadingScene = prevLoading; }
            var scene = new Scene(name);
            if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveChanged(old, scene);
            SceneManager.RaiseLoaded(scene, mode);
        }
        internal static void UnloadScene(string name)
        {
            foreach (var g in Roots().Where(g => g.sceneName == name).ToList()) DestroyImmediate(g);
            loadedScenes.Remove(name);
            if (ActiveSceneName == name && loadedScenes.Count > 0) ActiveSceneName = loadedScenes[0];
            SceneManager.RaiseUnloaded(new Scene(name));
        }

        // ---------- frame ----------
        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        internal static void Frame(float dt)
        {
            if (quitDone) return;
            var prevCtx = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(syncContext);
            inFrame = true;
            try
            {
                Time.Advance(dt);
                ProcessSceneLoads();
                RunStarts();
                foreach (var p in pollers.ToList()) Safe(p);
                syncContext.Drain();
                fixedAccumulator += Time.deltaTime;
                // At most five FixedUpdate steps run in one frame, and leftover time beyond one
                // step is then dropped. Unity has no such step count; it bounds fixed steps only
                // through the frame time capped by maximumDeltaTime.
                for (int i = 0; i < 5 && fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; i++)
                {
                    fixedAccumulator -= Time.fixedDeltaTime;
                    CallAll("FixedUpdate");
                }
                if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0;
                CallAll("Update");
                foreach (var c in coroutines.ToList()) if (!c.done && c.Ready(false)) c.Step();
                RunInvokes();
                animators.RemoveAll(a => a.destroyed);
                foreach (var a in animators.ToList()) Safe(() => a.Step(Time.deltaTime));
                CallAll("LateUpdate");
                GUI.pressing = GUI.pressNext;
                GUI.pressNext = null;
                // OnGUI is called once per frame here, with a press queued by PressGUIButton
                // applied during that pass. Unity calls OnGUI several times per frame, once for
                // each layout, repaint and input event.
                CallAll("OnGUI");
                GUI.pressing = null;
                syncContext.Drain();
                foreach (var c in coroutines.ToList()) if (!c.done && c.Ready(true)) c.Step();
                coroutines.RemoveAll(c => c.done);
                RunDestroys();
            }
            finally
            {
                inFrame = false;
                SynchronizationContext.SetSynchronizationContext(prevCtx);
            }
            if (quitRequested) DoQuit();
        }

        static void RunStarts()
        {
            for (int guard = 0; guard < 100 && pendingStarts.Count > 0; guard++)
            {
                var list = pendingStarts.ToList();
                pendingStarts.Clear();
                foreach (var mb in list)
                {
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.enabledState) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (var mb in behaviours.ToList())
                if (mb.enabledState && mb.started && !mb.destroyed && FindMethod(mb.GetType(), method, 0) != null)
                    Call(mb, method);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToList())
            {
                if (i.time > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (Object.IsDead(i.target)) { invokes.Remove(i); continue; }
                if (i.target.isActiveAndEnabled || i.repeat <= 0) Call(i.target, i.method);
            }
        }

        static void RunDestroys()
        {
            var now = pendingDestroys.Where(d => d.time < 0 || d.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(d => d.time < 0 || d.time <= Time.time);
            foreach (var d in now) DestroyImmediate(d.obj);
        }

        internal static void Run()
        {
            var sw = Stopwatch.StartNew();
            double last = sw.Elapsed.TotalSeconds - 1.0 / 60;
            while (!quitDone)
            {
                var now = sw.Elapsed.TotalSeconds;
                var dt = (float)(now - last);
                last = now;
                Time.clampDelta = true;
                Frame(dt);
                var fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                var wait = 1.0 / fps - (sw.Elapsed.TotalSeconds - now);
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        static void DoQuit()
        {
            quitRequested = false;
            foreach (var mb in behaviours.ToList()) if (!mb.destroyed) Call(mb, "OnApplicationFocus", false);
            foreach (var mb in behaviours.ToList()) if (!mb.destroyed) Call(mb, "OnApplicationPause", true);
            foreach (var mb in behaviours.ToList()) if (!mb.destroyed) Call(mb, "OnApplicationQuit");
            Application.RaiseQuitting();
            PlayerPrefs.Save();
            foreach (var g in Roots().ToList()) DestroyImmediate(g);
            quitDone = true;
        }

        internal static void Reset()
        {
            foreach (var g in Roots().ToList()) Safe(() => DestroyImmediate(g));
            foreach (var so in scriptables.ToList()) Safe(() => DestroyImmediate(so));
            gameObjects.Clear(); behaviours.Clear(); animators.Clear(); cameras.Clear(); scriptables.Clear(); coroutines.Clear(); invokes.Clear(); pollers.Clear();
            pendingStarts.Clear(); pendingDestroys.Clear(); pendingLoads.Clear(); loadedScenes.Clear(); GUI.pressNext = null;
            ActiveSceneName = ""; loadingScene = null; quitRequested = quitDone = false; fixedAccumulator = 0;
            Time.ResetClock();
            SceneManager.ClearEvents();
            Application.ClearEvents();
            Resources.ClearCache();
            PlayerPrefs.Reload();
            syncContext.Drain();
        }

        sealed class HeadlessSyncContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            /// <summary>
            /// While a frame is running, Send runs the callback at once on the calling thread,
            /// whatever thread that is; otherwise it only queues the callback and returns without
            /// waiting. Unity's Send from another thread blocks until the main thread has run the
            /// callback.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { if (inFrame) d(state); else queue.Enqueue((d, state)); }
            public void Drain() { while (queue.TryDequeue(out var w)) Safe(() => w.Item1(w.Item2)); }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This only moves when Frame advances the clock, so time spent between frames is not
        /// counted. Unity's realtimeSinceStartup reads the real wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            // The cap at maximumDeltaTime applies only when clampDelta is set, and Run sets it. A
            // host calling Frame directly gets the raw step scaled by timeScale, so Frame(1f) adds
            // a full second to time. Unity always caps deltaTime.
            deltaTime = (clampDelta ? Math.Min(dt, maximumDeltaTime) : dt) * timeScale; time += deltaTime;
        }
        internal static bool clampDelta;
        internal static void ResetClock() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; clampDelta = false; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        int resumeFrame; float resumeTime; bool endOfFrame;
        AsyncOperation waitOp; Coroutine waitChild, nested;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready(bool endPhase)
        {
            if (waitChild != null || endOfFrame != endPhase) return false;
            if (Time.frameCount < resumeFrame || Time.time < resumeTime) return false;
            return waitOp == null || waitOp.isDone;
        }

        internal void Stop() { done = true; nested?.Stop(); }

        void Finish()
        {
            done = true;
            foreach (var w in waiters.ToList()) { w.waitChild = null; if (w.nested == this) w.nested = null; if (!w.done) w.Step(); }
            waiters.Clear();
        }

        internal void Step()
        {
            for (int spins = 0; !done; spins++)
            {
                if (spins > 1000) { resumeFrame = Time.frameCount + 1; return; }
                if (Object.IsDead(owner) || !owner.go.activeInHierarchy) { done = true; return; }
                resumeFrame = 0; resumeTime = 0; endOfFrame = false; waitOp = null; waitChild = null;
                bool moved;
                try { moved = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, owner); Finish(); return; }
                if (!moved) { Finish(); return; }
                switch (routine.Current)
                {
                    case WaitForSeconds w: resumeFrame = Time.frameCount + 1; resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: endOfFrame = true; resumeFrame = Time.frameCount; return;
                    case Coroutine c:
                        if (c.done) { resumeFrame = Time.frameCount + 1; return; }
                        waitChild = c; c.waiters.Add(this); return;
                    case AsyncOperation op: waitOp = op; resumeFrame = Time.frameCount + 1; return;
                    case IEnumerator e:
                        var child = new Coroutine(owner, e);
                        Player.coroutines.Add(child);
                        nested = child;
                        child.Step();
                        if (child.done) { nested = null; continue; }
                        waitChild = child; child.waiters.Add(this); return;
                    // WaitForFixedUpdate and any other unrecognized yielded value land here and
                    // resume in the next frame's Update-phase pass. Unity resumes a
                    // WaitForFixedUpdate right after the next FixedUpdate step.
                    default: resumeFrame = Time.frameCount + 1; return;
                }
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        internal void Complete()
        {
            if (isDone) return;
            isDone = true; progress = 1;
            var h = completedHandlers; completedHandlers = null;
            try { h?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
