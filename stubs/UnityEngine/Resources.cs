// Part of the headless stand-in for the game engine: Resources (JSON assets), asset types and asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        internal static void ClearCache() { lock (cache) cache.Clear(); }
        internal static IEnumerable<Object> LoadedAssets() { lock (cache) return cache.Values.Where(o => !Object.IsDead(o)).ToList(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            lock (cache) return LoadImpl(Normalize(path), systemTypeInstance ?? typeof(Object));
        }
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var rel = Normalize(path);
            var dir = FindPath(rel, null);
            var result = new List<Object>();
            if (dir != null && Directory.Exists(dir))
            {
                foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                {
                    var ext = Path.GetExtension(f);
                    if (ext != ".json" && ext != ".txt" && ext != ".bytes") continue;
                    var r = Path.GetRelativePath(HeadlessPlayer.ResourcesPath, f).Replace('\\', '/');
                    var o = Load(r.Substring(0, r.Length - ext.Length), systemTypeInstance);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o)) result.Add(o);
                }
            }
            else
            {
                var o = Load(rel, systemTypeInstance);
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously and the request is completed before it is
            // returned, unlike Unity, where LoadAsync loads in the background and finishes on a
            // later frame.
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Complete();
            return r;
        }
        /// <summary>
        /// Nothing is unloaded in this stub and the returned operation is completed at once,
        /// whereas Unity frees assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfTypeAll(Type type) => Player.FindObjects(type, true).Concat(LoadedAssets().Where(type.IsInstanceOfType)).Distinct().ToArray();

        static string Normalize(string p)
        {
            p = p.Replace('\\', '/').Trim().Trim('/');
            var ext = Path.GetExtension(p);
            if (ext == ".json" || ext == ".txt" || ext == ".bytes" || ext == ".asset" || ext == ".prefab") p = p.Substring(0, p.Length - ext.Length);
            return p;
        }

        internal static bool IsArt(Type t) =>
            typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && t != typeof(GameObject) && t != typeof(TextAsset)
            && !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);

        static Object LoadImpl(string path, Type t)
        {
            if (typeof(Component).IsAssignableFrom(t) || t.IsInterface)
                return (LoadImpl(path, typeof(GameObject)) as GameObject)?.GetComponent(t);
            if (typeof(RuntimeAnimatorController).IsAssignableFrom(t))
            {
                var cf = FindPath(path, new[] { ".json" });
                if (cf != null)
                {
                    if (cache.TryGetValue("controller|" + path, out var c) && !Object.IsDead(c)) return c;
                    var rac = new RuntimeAnimatorController { name = Path.GetFileName(path) };
                    cache["controller|" + path] = rac;
                    rac.machine = JObject.Parse(File.ReadAllText(cf)).ToObject<AnimatorStateMachine>(AssetJson.Serializer);
                    return rac;
                }
            }
            // Art types such as textures, sprites and audio clips never read a file here. A blank
            // placeholder is made and cached for each type and path, so Load gives an object even
            // when no file exists. Unity instead returns null when there is no asset at the path.
            if (IsArt(t)) return Placeholder(t, path);
            var kind = t == typeof(TextAsset) ? "text" : t == typeof(GameObject) ? "prefab" : "asset";
            if (cache.TryGetValue(kind + "|" + path, out var hit) && !Object.IsDead(hit)) return hit;
            var file = FindPath(path, t == typeof(TextAsset) ? new[] { ".json", ".txt", ".bytes" } : new[] { ".json", ".txt" });
            if (file == null) return null;
            var text = File.ReadAllText(file);
            var name = Path.GetFileName(path);
            if (t == typeof(TextAsset) || Path.GetExtension(file) != ".json")
                return t == typeof(TextAsset) || t == typeof(Object) ? cache["text|" + path] = new TextAsset(text, File.ReadAllBytes(file)) { name = name } : null;
            JToken tok;
            try { tok = JToken.Parse(text); }
            catch (Exception e) { Debug.LogError("Resources: bad JSON in " + file + ": " + e.Message); return null; }
            if (!(tok is JObject j)) return t == typeof(Object) ? cache["text|" + path] = new TextAsset(text, File.ReadAllBytes(file)) { name = name } : null;
            if (t == typeof(GameObject) || (t == typeof(Object) && j["components"] != null))
            {
                if (cache.TryGetValue("prefab|" + path, out hit) && !Object.IsDead(hit)) return hit;
                return PrefabBuilder.Build(j, name, go => cache["prefab|" + path] = go);
            }
            var so = BuildScriptable(j, t, name, o => cache["asset|" + path] = o);
            return so;
        }

        internal static ScriptableObject BuildScriptable(JObject j, Type t, string name, Action<Object> register = null)
        {
            var type = Player.FindType((string)j["$type"]) ?? t;
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Resources: cannot create " + type + " for " + name + " (give \"$type\")");
                return null;
            }
            if (!t.IsAssignableFrom(type)) return null;
            var so = ScriptableObject.Create(type);
            so.name = (string)j["name"] ?? name;
            register?.Invoke(so);
            var saved = AssetJson.prefabRoot;
            AssetJson.prefabRoot = null;
            try { AssetJson.Populate(j, so); }
            finally { AssetJson.prefabRoot = saved; }
            Player.Call(so, "Awake");
            Player.Call(so, "OnEnable");
            return so;
        }

        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        internal static Object Placeholder(Type t, string path)
        {
            var key = t.FullName + "|" + path;
            if (placeholders.TryGetValue(key, out var o) && !Object.IsDead(o)) return o;
            if (t.IsAbstract) t = t == typeof(Texture) ? typeof(Texture2D) : t;
            o = (Object)Activator.CreateInstance(t, true);
            o.name = path.Contains('/') ? path.Substring(path.LastIndexOf('/') + 1) : path;
            return placeholders[key] = o;
        }

        static readonly Dictionary<string, string[]> dirListing = new Dictionary<string, string[]>();
        internal static string FindPath(string rel, string[] exts)
        {
            var root = HeadlessPlayer.ResourcesPath;
            if (exts == null)
            {
                var d = Path.Combine(root, rel);
                if (Directory.Exists(d)) return d;
            }
            else foreach (var e in exts)
                {
                    var f = Path.Combine(root, rel + e);
                    if (File.Exists(f)) return f;
                }
            // case-insensitive walk, as the engine's resource paths are
            var cur = root;
            var parts = rel.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(cur)) return null;
                var entries = Directory.GetFileSystemEntries(cur);
                bool last = i == parts.Length - 1;
                string next = null;
                if (last && exts != null)
                {
                    foreach (var e in exts)
                    {
                        next = entries.FirstOrDefault(x => string.Equals(Path.GetFileName(x), parts[i] + e, StringComparison.OrdinalIgnoreCase) && File.Exists(x));
                        if (next != null) break;
                    }
                }
                else next = entries.FirstOrDefault(x => string.Equals(Path.GetFileName(x), parts[i], StringComparison.OrdinalIgnoreCase) && Directory.Exists(x));
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }
    }

    internal static class PrefabBuilder
    {
        internal static GameObject Build(JObject j, string name, Action<GameObject> register)
        {
            var pending = new List<(Component, JObject)>();
            var root = Node(j, name, pending);
            register(root);
            var saved = AssetJson.prefabRoot;
            AssetJson.prefabRoot = root;
            try { foreach (var (c, cj) in pending) AssetJson.Populate(cj, c); }
            finally { AssetJson.prefabRoot = saved; }
            return root;
        }

        static GameObject Node(JObject j, string defName, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)j["name"] ?? defName, true);
            if (j["active"] != null) go.selfActive = (bool)j["active"];
            if (j["tag"] != null) go.tag = (string)j["tag"];
            if (j["layer"] != null) go.layer = (int)j["layer"];
            var claimed = new HashSet<Component>();
            if (j["components"] is JArray comps)
                foreach (var cj in comps.OfType<JObject>())
                {
                    var tn = (string)cj["$type"];
                    var type = Player.FindType(tn);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning("Prefab " + go.name + ": unknown component type " + tn); continue; }
                    Component c;
                    if (typeof(Transform).IsAssignableFrom(type)) c = type == typeof(RectTransform) ? go.AddComponent(typeof(RectTransform)) : go.transform;
                    else
                    {
                        c = go.comps.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x) && !(x is Transform)) ?? go.AddComponent(type);
                    }
                    claimed.Add(c);
                    pending.Add((c, cj));
                }
            if (j["children"] is JArray children)
                foreach (var ch in children.OfType<JObject>())
                {
                    var cg = Node(ch, "GameObject", pending);
                    cg.transform.SetParent(go.transform, false);
                }
            return go;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string text, byte[] bytes) { content = text; data = bytes; }
        public string text => content;
        public byte[] bytes => data;
        public override string ToString() => content;
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        // A bundle file here is a JSON object {"name": "...", "assets": {"path/in/bundle.ext": "Resources path"}}.
        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                if (!File.Exists(path)) return null;
                var j = JObject.Parse(File.ReadAllText(path));
                var b = new AssetBundle { name = (string)j["name"] ?? Path.GetFileNameWithoutExtension(path) };
                if (j["assets"] is JObject a) foreach (var p in a.Properties()) b.assets[p.Name] = new TextAsset((string)p.Value) { name = (string)p.Value };
                loaded.Add(b);
                return b;
            }
            catch (Exception e) { Debug.LogWarning("AssetBundle.LoadFromFile " + path + ": " + e.Message); return null; }
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The bundle file is read synchronously and the request is completed before it is
            // returned, unlike Unity, which loads the bundle asynchronously.
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }
        public string[] GetAllAssetNames() => assets.Keys.ToArray();
        public bool Contains(string name) => assets.ContainsKey(name);
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            if (!assets.TryGetValue(name, out var a)) return null;
            return Resources.Load(a.name, type);
        }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { var r = new AssetBundleRequest { asset = LoadAsset(name, type) }; r.Complete(); return r; }
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).OfType<T>().ToArray();
        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type) => assets.Keys.Select(k => LoadAsset(k, type)).Where(o => o != null).ToArray();
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
    public struct Hash128
    {
        public uint u0, u1, u2, u3;
        /// <summary>
        /// Only u0 is set, and it comes from string.GetHashCode of the whole text. Unity instead
        /// parses the string as hexadecimal digits into the full 128-bit value.
        /// </summary>
        public static Hash128 Parse(string s) { var h = new Hash128(); if (!string.IsNullOrEmpty(s)) h.u0 = (uint)s.GetHashCode(); return h; }
        public override string ToString() => $"{u0:x8}{u1:x8}{u2:x8}{u3:x8}";
    }

    // art: blank placeholders
    public class Texture : Object
    {
        public int width { get; set; } = 4;
        public int height { get; set; } = 4;
    }
    public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { }
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        Color[] Px => pixels ??= Enumerable.Repeat(Color.white, width * height).ToArray();
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Px[y * width + x] = c; }
        /// <summary>
        /// Apply does nothing here, unlike Unity, which uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// An empty array is returned, whereas Unity returns the texture encoded as PNG data.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        /// <summary>
        /// Nothing is copied in this stub. Unity reads the pixels from the active render target
        /// into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int w, int h, int depth = 0) => new RenderTexture(w, h, depth);
        public static void ReleaseTemporary(RenderTexture t) { }
        /// <summary>
        /// Create reports success without allocating anything, and Release and DiscardContents do
        /// nothing, unlike Unity, where these create and free the GPU resource.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
        public int depth { get; set; }
        public void DiscardContents() { }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D(4, 4);
        public Rect rect { get; set; } = new Rect(0, 0, 4, 4);
        public Rect textureRect => rect;
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; } = 100;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Vector4 border { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }
    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
    }
    public class Shader : Object
    {
        /// <summary>
        /// A placeholder Shader named after the argument is always returned and cached for each
        /// name. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => (Shader)Resources.Placeholder(typeof(Shader), name);
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public static void SetGlobalMatrix(string name, Matrix4x4 m) => globals[name] = m;
        public static void SetGlobalVector(string name, Vector4 v) => globals[name] = v;
        public static void SetGlobalTexture(string name, Texture t) => globals[name] = t;
        public static void SetGlobalFloat(string name, float f) => globals[name] = f;
        public static void SetGlobalColor(string name, Color c) => globals[name] = c;
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; } = 2000;
        static string Id(int id) => "#" + id;
        public void SetFloat(string n, float v) => props[n] = v;
        public void SetFloat(int id, float v) => props[Id(id)] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0;
        public float GetFloat(int id) => GetFloat(Id(id));
        public void SetInt(string n, int v) => props[n] = v;
        public int GetInt(string n) => props.TryGetValue(n, out var v) && v is int i ? i : 0;
        public void SetColor(string n, Color c) { props[n] = c; if (n == "_Color") color = c; }
        public void SetColor(int id, Color c) => props[Id(id)] = c;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public void SetVector(int id, Vector4 v) => props[Id(id)] = v;
        public void SetTexture(string n, Texture t) { props[n] = t; if (n == "_MainTex") mainTexture = t; }
        public void SetTexture(int id, Texture t) => props[Id(id)] = t;
    }
    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetFloat(string n, float v) => props[n] = v;
        public void SetFloat(int id, float v) => props["#" + id] = v;
        public void SetColor(string n, Color c) => props[n] = c;
        public void SetColor(int id, Color c) => props["#" + id] = c;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void Clear() => props.Clear();
        public bool isEmpty => props.Count == 0;
    }
    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;
    }
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateBounds() { if (vertices.Length == 0) { bounds = new Bounds(); return; } var b = new Bounds(vertices[0], Vector3.zero); foreach (var v in vertices) b.Encapsulate(v); bounds = b; }
        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        /// <summary>
        /// mergeSubMeshes and each subMeshIndex are ignored, and colors keep their previous array.
        /// Unity honors sub-mesh merging and combines vertex colors too.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var t = new List<int>(); var uvs = new List<Vector2>();
            foreach (var c in combine)
            {
                if (c.mesh == null) continue;
                var b = v.Count;
                v.AddRange(c.mesh.vertices.Select(p => useMatrices ? c.transform.MultiplyPoint3x4(p) : p));
                t.AddRange(c.mesh.triangles.Select(i => i + b));
                uvs.AddRange(c.mesh.uv);
            }
            vertices = v.ToArray(); triangles = t.ToArray(); uv = uvs.ToArray();
            RecalculateBounds();
        }
    }
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
