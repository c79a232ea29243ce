// Part of the headless stand-in for the game engine: renderers, animation, particles, audio, cameras, physics, gizmos and IMGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        MaterialPropertyBlock block;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// True whenever the renderer is enabled and its object is active, unlike Unity, where this
        /// is true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// A zero-size box at the transform position, unlike Unity, whose bounds enclose the
        /// rendered geometry.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Material material
        {
            get
            {
                // Gives back the stored material itself, so material and sharedMaterials share one
                // instance; Unity copies the shared material on first access and gives that copy.
                if (m_Materials.Length == 0 || m_Materials[0] == null) m_Materials = new[] { new Material((Shader)null) { name = "Default-Material (Instance)" } };
                return m_Materials[0];
            }
            set => m_Materials = new[] { value };
        }
        public Material[] sharedMaterials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }
        /// <summary>
        /// Returns the stored array itself, unlike Unity, which returns copies of the materials.
        /// </summary>
        public Material[] materials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }
        public void SetPropertyBlock(MaterialPropertyBlock p) => block = p;
        /// <summary>
        /// Leaves dest untouched, unlike Unity, which copies the block set through SetPropertyBlock
        /// into it.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest) { }
    }
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5;
        public bool emitting { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public void Clear() { }
    }
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value; }
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    // ---------- animation ----------
    // A controller is a JSON asset (see AnimatorStateMachine); without one it has no states.
    public class RuntimeAnimatorController : Object
    {
        internal AnimatorStateMachine machine;
    }
    [Serializable]
    public class AnimatorStateMachine
    {
        [Serializable] public class State { public string name; public float length = 1; public bool loop; public string next; public float speed = 1; public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>(); public List<string> events = new List<string>(); }
        [Serializable] public class Transition { public string from = "*"; public string to; public string trigger; public string parameter; public float value = 1; public bool exitTime; }
        public string defaultState;
        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();
        internal State Find(int hash) => states.FirstOrDefault(x => Animator.StringToHash(x.name) == hash);
    }
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        RuntimeAnimatorController baseController;
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get => baseController; set { baseController = value; machine = value?.machine; } }
        public AnimationClip this[string name] { get => overrides.TryGetValue(name, out var c) ? c : null; set => overrides[name] = value; }
        public AnimationClip this[AnimationClip clip] { get => clip == null ? null : this[clip.name]; set { if (clip != null) this[clip.name] = value; } }
    }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }
    public struct AnimatorStateInfo
    {
        internal int hash; internal float time, len; internal bool looping;
        public int shortNameHash => hash;
        public int nameHash => hash;
        public float normalizedTime => len > 0 ? time / len : 1;
        public float length => len;
        /// <summary>
        /// Always 1 here; Unity reports the playback speed of the current state.
        /// </summary>
        public float speed => 1;
        public bool loop => looping;
        public bool IsName(string name) => Animator.StringToHash(name) == hash || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == hash;
    }
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }
    // Holds its parameters; with a controller asset it also runs that controller's states (layer 0):
    // transitions on triggers/parameters, state length and exit, StateMachineBehaviour callbacks.
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();
        readonly Dictionary<int, string> names = new Dictionary<int, string>();
        [SerializeField] RuntimeAnimatorController m_Controller;
        AnimatorStateMachine.State current;
        int stateHash = 0, pendingHash = 0; float stateTime, stateStart, pendingTime;
        bool entered, ended;
        readonly List<(AnimatorStateMachine.State state, List<StateMachineBehaviour> list)> behaviours = new List<(AnimatorStateMachine.State, List<StateMachineBehaviour>)>();
        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set { m_Controller = value; entered = false; current = null; behaviours.Clear(); } }
        public float speed { get; set; } = 1;
        public bool isInitialized => gameObject.activeInHierarchy && m_Controller != null;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorControllerParameter[] parameters => values.Keys.Select(k => new AnimatorControllerParameter { name = names.TryGetValue(k, out var n) ? n : k.ToString() }).ToArray();

        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (var ch in name ?? "") h = (h ^ ch) * 16777619; return h; }
        }
        int Key(string n) { var k = StringToHash(n); names[k] = n; return k; }
        public void SetTrigger(string n) => values[Key(n)] = true;
        public void SetTrigger(int id) => values[id] = true;
        public void ResetTrigger(string n) => values[Key(n)] = false;
        public void ResetTrigger(int id) => values[id] = false;
        public void SetBool(string n, bool v) => values[Key(n)] = v;
        public void SetBool(int id, bool v) => values[id] = v;
        public bool GetBool(string n) => GetBool(StringToHash(n));
        public bool GetBool(int id) => values.TryGetValue(id, out var v) && v is bool b && b;
        public void SetInteger(string n, int v) => values[Key(n)] = v;
        public void SetInteger(int id, int v) => values[id] = v;
        public int GetInteger(string n) => GetInteger(StringToHash(n));
        public int GetInteger(int id) => values.TryGetValue(id, out var v) && v is int i ? i : 0;
        public void SetFloat(string n, float v) => values[Key(n)] = v;
        public void SetFloat(int id, float v) => values[id] = v;
        /// <summary>
        /// Sets the value at once, unlike Unity, which moves the parameter toward it over dampTime.
        /// </summary>
        public void SetFloat(string n, float v, float dampTime, float deltaTime) => SetFloat(n, v);
        public float GetFloat(string n) => GetFloat(StringToHash(n));
        public float GetFloat(int id) => values.TryGetValue(id, out var v) && v is float f ? f : 0;
        public void Play(string state) => Play(Key(state), -1, 0);
        public void Play(string state, int layer) => Play(Key(state), layer, 0);
        public void Play(string state, int layer, float normalizedTime) => Play(Key(state), layer, normalizedTime);
        public void Play(int hash) => Play(hash, -1, 0);
        public void Play(int hash, int layer) => Play(hash, layer, 0);
        /// <summary>
        /// The layer argument is never read, so every call drives the single state machine.
        /// </summary>
        public void Play(int hash, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = 0;
            if (m_Controller?.machine != null) { pendingHash = hash; pendingTime = normalizedTime; }
            else { stateHash = hash; stateStart = Time.time; stateTime = normalizedTime; }
        }
        /// <summary>
        /// Every CrossFade overload ignores its duration and switches at once, unlike Unity, which
        /// blends between the two states over that time.
        /// </summary>
        public void CrossFade(string state, float duration) => Play(state);
        public void CrossFade(string state, float duration, int layer) => Play(state, layer);
        public void CrossFade(string state, float duration, int layer, float normalizedTime) => Play(state, layer, normalizedTime);
        public void CrossFade(int hash, float duration) => Play(hash);
        public bool HasState(int layer, int hash) => m_Controller?.machine == null || m_Controller.machine.Find(hash) != null;
        /// <summary>
        /// The layer argument is ignored and the one state machine is always reported.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => current != null
            ? new AnimatorStateInfo { hash = stateHash, time = stateTime, len = current.length, looping = current.loop }
            : new AnimatorStateInfo { hash = stateHash, time = Time.time - stateStart, len = 0 };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layer) => current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = current.name, length = current.length }, weight = 1 } };
        public void Rebind() { values.Clear(); entered = false; current = null; stateHash = 0; }
        public void Update(float deltaTime) => Step(deltaTime);
        public T GetBehaviour<T>() where T : StateMachineBehaviour => GetBehaviours<T>().FirstOrDefault();
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour { Init(); return behaviours.SelectMany(b => b.list).OfType<T>().ToArray(); }

        void Init()
        {
            var m = m_Controller?.machine;
            if (m == null || behaviours.Count > 0) return;
            foreach (var st in m.states) behaviours.Add((st, st.behaviours.Where(b => b != null).Select(b => Instantiate(b)).ToList()));
        }
        List<StateMachineBehaviour> Of(AnimatorStateMachine.State st) => behaviours.FirstOrDefault(b => b.state == st).list ?? new List<StateMachineBehaviour>();
        void Each(AnimatorStateMachine.State st, Action<StateMachineBehaviour, AnimatorStateInfo> a)
        {
            var info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in Of(st).ToList())
                try { a(b, info); } catch (Exception e) { Debug.LogException(e, this); }
        }
        void Enter(AnimatorStateMachine.State st, float normalizedTime)
        {
            if (current != null) Each(current, (b, i) => b.OnStateExit(this, i, 0));
            current = st; stateHash = StringToHash(st.name); stateTime = normalizedTime * st.length; ended = false;
            Each(st, (b, i) => b.OnStateEnter(this, i, 0));
        }
        bool Matches(AnimatorStateMachine.Transition t)
        {
            if (t.from != "*" && t.from != current?.name) return false;
            if (t.exitTime && (current == null || stateTime < current.length)) return false;
            if (t.trigger != null) return values.TryGetValue(StringToHash(t.trigger), out var v) && v is bool b && b;
            if (t.parameter == null) return t.exitTime;
            if (!values.TryGetValue(StringToHash(t.parameter), out var p)) p = null;
            return p is bool pb ? pb == (t.value != 0) : p is int pi ? pi == (int)t.value : p is float pf ? pf > t.value : t.value == 0;
        }
        internal void Step(float dt)
        {
            var m = m_Controller?.machine;
            if (m == null) return;
            if (!isActiveAndEnabled) { if (entered && !keepAnimatorControllerStateOnDisable) { entered = false; current = null; } return; }
            Init();
            if (!entered)
            {
                entered = true;
                var def = m.states.FirstOrDefault(x => x.name == m.defaultState) ?? m.states.FirstOrDefault();
                if (def != null) Enter(def, 0);
            }
            for (int guard = 0; guard < 8; guard++)
            {
                if (pendingHash != 0)
                {
                    var target = m.Find(pendingHash); var nt = pendingTime; pendingHash = 0;
                    if (target != null) { Enter(target, nt); continue; }
                }
                var tr = m.transitions.FirstOrDefault(Matches);
                if (tr == null && current != null && !current.loop && current.next != null && stateTime >= current.length)
                    tr = new AnimatorStateMachine.Transition { to = current.next };
                if (tr == null) break;
                if (tr.trigger != null) values[StringToHash(tr.trigger)] = false;
                var to = m.states.FirstOrDefault(x => x.name == tr.to);
                if (to == null || to == current && tr.trigger == null) break;
                Enter(to, 0);
            }
            if (current == null) return;
            stateTime += dt * speed * current.speed;
            if (current.loop && current.length > 0 && stateTime >= current.length * 64) stateTime %= current.length;
            var st = current;
            Each(st, (b, i) => b.OnStateUpdate(this, i, 0));
            // the state's animation events, sent to the object's behaviours by name as the clip ends
            if (!st.loop && !ended && stateTime >= st.length) { ended = true; foreach (var e in st.events) gameObject.SendMessage(e); }
        }
    }
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Clip;
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string playing; float startTime;
        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        public bool isPlaying => playing != null && (Len(playing) <= 0 ? false : Time.time - startTime < Len(playing));
        float Len(string n) => clips.TryGetValue(n, out var c) && c != null ? c.length : m_Clip != null && m_Clip.name == n ? m_Clip.length : 0;
        public bool Play() { if (m_Clip == null) return false; return Play(m_Clip.name); }
        public bool Play(string name) { playing = name; startTime = Time.time; return true; }
        public bool Play(PlayMode mode) => Play();
        public bool Play(string name, PlayMode mode) => Play(name);
        /// <summary>
        /// Starts the clip at once, unlike Unity, which fades the weights over fadeLength.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f) => Play(name);
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        public bool IsPlaying(string name) => playing == name && isPlaying;
        public void Rewind() { startTime = Time.time; }
        /// <summary>
        /// Does nothing, unlike Unity, which applies the current animation state to the object.
        /// </summary>
        public void Sample() { }
        /// <summary>
        /// Each access builds a fresh AnimationState, so changes to speed, time or weight on it
        /// have no effect, unlike Unity, where such changes steer playback.
        /// </summary>
        public AnimationState this[string name] => new AnimationState { name = name, clip = clips.TryGetValue(name, out var c) ? c : m_Clip };
        public IEnumerator GetEnumerator() => clips.Select(kv => new AnimationState { name = kv.Key, clip = kv.Value }).GetEnumerator();
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float length => clip != null ? clip.length : 0;
        public bool enabled { get; set; }
        public float weight { get; set; }
    }

    // ---------- particles ----------
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public class ParticleSystem : Component
    {
        [SerializeField] internal MainModule m_Main = new MainModule();
        [SerializeField] internal EmissionModule m_Emission = new EmissionModule();
        [SerializeField] internal ShapeModule m_Shape = new ShapeModule();
        [SerializeField] internal TextureSheetAnimationModule m_TextureSheet = new TextureSheetAnimationModule();
        [SerializeField] internal ColorOverLifetimeModule m_ColorOverLifetime = new ColorOverLifetimeModule();
        [SerializeField] internal RendererModule m_Renderer = new RendererModule();
        bool playing, paused; float playStart; int emitted;

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color, colorMin, colorMax;
            public ParticleSystemGradientMode mode;
            public MinMaxGradient(Color color) { this.color = colorMin = colorMax = color; mode = ParticleSystemGradientMode.Color; }
            public MinMaxGradient(Color min, Color max) { color = max; colorMin = min; colorMax = max; mode = ParticleSystemGradientMode.TwoColors; }
            public Color Evaluate(float t) => mode == ParticleSystemGradientMode.TwoColors ? Color.Lerp(colorMin, colorMax, t) : color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
        [Serializable]
        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax, curveMultiplier;
            public ParticleSystemCurveMode mode;
            public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = curveMultiplier = constant; mode = ParticleSystemCurveMode.Constant; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; curveMultiplier = 1; mode = ParticleSystemCurveMode.TwoConstants; }
            public float Evaluate(float t) => mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, t) : constant;
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        [Serializable] public class MainModule
        {
            public float duration = 5, simulationSpeed = 1, gravityModifierMultiplier;
            public MinMaxCurve startDelay, startLifetime = 5, startSpeed = 5, startSize = 1, startRotation, gravityModifier;
            public bool loop = true, playOnAwake = true, prewarm;
            public int maxParticles = 1000;
            public MinMaxGradient startColor = Color.white;
        }
        [Serializable] public class EmissionModule
        {
            public bool enabled = true;
        }
        [Serializable] public class ShapeModule { public bool enabled = true; public float radius = 1, angle = 25, arc = 360; public Vector3 scale = Vector3.one, position, rotation; public Mesh mesh; public SpriteRenderer spriteRenderer; }
        [Serializable] public class TextureSheetAnimationModule { public bool enabled; public int numTilesX = 1, numTilesY = 1; }
        [Serializable] public class ColorOverLifetimeModule { public bool enabled; public MinMaxGradient color; }
        [Serializable] public class RendererModule { }
        public struct Burst
        {
            public float time; public short minCount, maxCount;
            public Burst(float time, short count) { this.time = time; minCount = maxCount = count; }
            public Burst(float time, short minCount, short maxCount) { this.time = time; this.minCount = minCount; this.maxCount = maxCount; }
        }
        public struct EmitParams { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public Color32 startColor { get; set; } public float startSize { get; set; } public float startLifetime { get; set; } }
        public struct Particle { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float startLifetime { get; set; } public Color32 startColor { get; set; } public float startSize { get; set; } }

        public MainModule main => m_Main;
        public float duration => m_Main.duration;
        public bool loop { get => m_Main.loop; set => m_Main.loop = value; }
        public bool playOnAwake { get => m_Main.playOnAwake; set => m_Main.playOnAwake = value; }
        public Color startColor { get => m_Main.startColor.color; set => m_Main.startColor = value; }
        public float startSize { get => m_Main.startSize.constant; set => m_Main.startSize = value; }
        public float startLifetime { get => m_Main.startLifetime.constant; set => m_Main.startLifetime = value; }
        public float startSpeed { get => m_Main.startSpeed.constant; set => m_Main.startSpeed = value; }
        public float startDelay { get => m_Main.startDelay.constant; set => m_Main.startDelay = value; }
        public float simulationSpeed { get => m_Main.simulationSpeed; set => m_Main.simulationSpeed = value; }
        public int maxParticles { get => m_Main.maxParticles; set => m_Main.maxParticles = value; }
        public float time { get => playing ? Time.time - playStart : 0; set => playStart = Time.time - value; }
        bool Alive => playing && (m_Main.loop || Time.time - playStart < m_Main.duration + m_Main.startDelay.constant + m_Main.startLifetime.constant);
        public bool isPlaying => Alive && !paused;
        public bool isPaused => paused;
        public bool isStopped => !Alive && !paused;
        IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { if (!p.playing || p.isStopped) p.playStart = Time.time; p.playing = true; p.paused = false; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior b) { foreach (var p in Tree(withChildren)) { if (b == ParticleSystemStopBehavior.StopEmittingAndClear) { p.playing = false; p.emitted = 0; } else p.playing = false; p.paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) p.paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Tree(withChildren)) p.emitted = 0; }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        /// <summary>
        /// The restart flag is ignored and the time always becomes t, unlike Unity, where restart
        /// false advances from the current time.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { foreach (var p in Tree(withChildren)) { p.playing = true; p.paused = true; p.playStart = Time.time - t; } }
        /// <summary>
        /// Only counts particles and starts playback; no particles are created, unlike Unity, which
        /// spawns them.
        /// </summary>
        public void Emit(int count) { emitted += count; if (!playing) { playing = true; playStart = Time.time; } }
        /// <summary>
        /// The parameters are ignored; only the count is used.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) => Emit(count);
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Tree(withChildren).Any(p => p.Alive || p.paused);
    }
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        float startTime = -1;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float time { get => startTime < 0 ? 0 : Time.unscaledTime - startTime; set => startTime = Time.unscaledTime - value; }
        public bool isPlaying => startTime >= 0 && m_Clip != null && (loop || Time.unscaledTime - startTime < m_Clip.length);
        public void Play() { startTime = Time.unscaledTime; }
        /// <summary>
        /// The delay is ignored and playback starts at once, unlike Unity, which waits for that
        /// many samples.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void Stop() { startTime = -1; }
        /// <summary>
        /// Same as Stop: the position is lost, unlike Unity, which keeps it so UnPause can resume.
        /// </summary>
        public void Pause() { startTime = -1; }
        /// <summary>
        /// Does nothing, unlike Unity, which resumes a paused source from where it stopped.
        /// </summary>
        public void UnPause() { }
    }

    // ---------- cameras ----------
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public class Camera : Behaviour
    {
        public static Camera main { get { Player.cameras.RemoveAll(c => c.destroyed); return Player.cameras.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); } }
        public static Camera current => main;
        public float orthographicSize { get; set; } = 5;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        /// <summary>
        /// The setter is ignored and the ratio always comes from the pixel size, unlike Unity,
        /// where a set aspect overrides it.
        /// </summary>
        public float aspect { get => (float)pixelWidth / pixelHeight; set { } }
        float UnitsPerPixel => orthographicSize * 2f / pixelHeight;
        /// <summary>
        /// Always maps as an orthographic camera with orthographicSize, unlike Unity, which uses a
        /// perspective projection when the camera is not orthographic.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            return new Vector3(l.x / UnitsPerPixel + pixelWidth / 2f, l.y / UnitsPerPixel + pixelHeight / 2f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var l = new Vector3((s.x - pixelWidth / 2f) * UnitsPerPixel, (s.y - pixelHeight / 2f) * UnitsPerPixel, s.z);
            return transform.TransformPoint(l);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
        /// <summary>
        /// Draws nothing, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public Matrix4x4 worldToCameraMatrix => transform.worldToLocalMatrix;
        public Matrix4x4 cameraToWorldMatrix => transform.localToWorldMatrix;
    }

    public static class Graphics
    {
        /// <summary>
        /// Every Blit and DrawMesh here does nothing, unlike Unity, which copies or draws on the
        /// GPU.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera) { }
    }

    // ---------- physics (no colliders are simulated: rays hit nothing) ----------
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }
        /// <summary>
        /// A zero-size box at the transform position, unlike Unity, which encloses the collider's
        /// shape.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
    }
    public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }
    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static bool Raycast(Ray ray) => false;
        public static bool Raycast(Ray ray, float maxDistance) => false;
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => false;
        public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { hit = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q) { hit = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { hit = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { hit = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { hit = default; return false; }
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => new RaycastHit[0];
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => new RaycastHit[0];
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5) => new RaycastHit[0];
        public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => new Collider[0];
    }

    // ---------- editor-time drawing: no output ----------
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawRay(Vector3 from, Vector3 dir) { }
        public static void DrawMesh(Mesh mesh, Vector3 position) { }
    }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16, MouseEnterWindow = 20, MouseLeaveWindow = 21 }
    public class Event
    {
        public static Event current { get; set; } = new Event();
        public EventType type { get; set; } = EventType.Layout;
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public bool shift { get; set; }
        public bool control { get; set; }
    }
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }
    public class GUIStyleState { public Color textColor { get; set; } = Color.black; public Texture2D background { get; set; } }
    public class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Copies only font size, style, alignment, wrapping, rich text and normal state; Unity
        /// copies every setting, including hover, active, margin and border.
        /// </summary>
        public GUIStyle(GUIStyle other) { if (other == null) return; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText; normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background }; }
        public string name { get; set; } = "";
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset border { get; set; } = new RectOffset();
        /// <summary>
        /// Builds a blank style carrying that name, unlike Unity, which looks the named style up in
        /// the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) => new GUIStyle { name = name };
    }
    public class GUIContent
    {
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
        public GUIContent(Texture image) { this.image = image; }
    }
    public class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
    }
    public class GUILayoutOption { }
    // IMGUI draws nothing headless: fields return their input; a button is pressed only when the host names its label
    // (HeadlessPlayer.PressGUIButton): the first one drawn with that label in the next OnGUI pass returns true.
    public static class GUI
    {
        internal static string pressNext, pressing;
        internal static bool Pressed(string text)
        {
            if (pressing == null || (text ?? "") != pressing) return false;
            pressing = null;
            return true;
        }
        static GUISkin skinInstance;
        public static GUISkin skin { get => skinInstance ??= ScriptableObject.Create(typeof(GUISkin)) as GUISkin; set => skinInstance = value; }
        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static bool changed { get; set; }
        public static void Label(Rect r, string text) { }
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static void Label(Rect r, GUIContent content) { }
        public static void Label(Rect r, GUIContent content, GUIStyle style) { }
        public static void Label(Rect r, Texture image) { }
        public static void Box(Rect r, string text) { }
        public static void Box(Rect r, string text, GUIStyle style) { }
        public static void Box(Rect r, GUIContent content) { }
        public static bool Button(Rect r, string text) => Pressed(text);
        public static bool Button(Rect r, string text, GUIStyle style) => Pressed(text);
        public static bool Button(Rect r, GUIContent content) => Pressed(content?.text);
        public static bool Button(Rect r, GUIContent content, GUIStyle style) => Pressed(content?.text);
        /// <summary>
        /// Always false, so image-only buttons can never be pressed.
        /// </summary>
        public static bool Button(Rect r, Texture image) => false;
        public static bool Toggle(Rect r, bool value, string text) => value;
        public static bool Toggle(Rect r, bool value, string text, GUIStyle style) => value;
        public static string TextField(Rect r, string text) => text;
        public static string TextField(Rect r, string text, GUIStyle style) => text;
        public static string TextField(Rect r, string text, int maxLength) => text;
        public static string TextArea(Rect r, string text) => text;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
        public static void EndScrollView() { }
        public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords) { }
        public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect texCoords, bool alphaBlend) { }
        /// <summary>
        /// Never calls func, so the window's contents are not run, unlike Unity, which calls it to
        /// draw the window.
        /// </summary>
        public static Rect Window(int id, Rect r, WindowFunction func, string text) => r;
        public delegate void WindowFunction(int id);
    }
    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) => new GUILayoutOption();
        public static GUILayoutOption Height(float h) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption();
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Pressed(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Pressed(text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, params GUILayoutOption[] options) => text;
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => text;
        public static void Space(float pixels) { }
        public static void BeginArea(Rect r) { }
        public static void BeginArea(Rect r, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }
}
