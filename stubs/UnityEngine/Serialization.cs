// Part of the headless stand-in for the game engine: the serialized-field rules, Instantiate's copy and the JSON asset reader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Of(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out var r)) return r;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                return cache[type] = list.ToArray();
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
            if ((t.Namespace ?? "").StartsWith("System")) return false;
            // Any struct outside the System namespaces counts as serializable here, with or
            // without the Serializable attribute, which Unity requires on custom structs.
            if (t.IsValueType) return true;
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject g: return CloneTree(g, parent, worldStays, pos, rot, out _);
                case Component c:
                    CloneTree(c.gameObject, parent, worldStays, pos, rot, out var map);
                    return map[c];
                case ScriptableObject so:
                    var copy = ScriptableObject.Create(so.GetType());
                    CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                    if (copy is ISerializationCallbackReceiver cb) Safe(cb.OnAfterDeserialize);
                    copy.name = so.name + "(Clone)";
                    Player.ScriptableCreated(copy);
                    return copy;
                default:
                    var o = (Object)MemberwiseCloneOf(original);
                    o.id = new Object().id;
                    o.name = original.name + "(Clone)";
                    return o;
            }
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCloneOf(object o) => memberwise.Invoke(o, null);

        static GameObject CloneTree(GameObject src, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = CloneNode(src, map, pairs);
            // The source's OnBeforeSerialize is never called before this copy, unlike Unity's
            // Instantiate, so values that callback would write into serialized fields are copied
            // as they stand.
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            foreach (var (s, d) in pairs) if (d is ISerializationCallbackReceiver r) Safe(r.OnAfterDeserialize);
            root.name = src.name + "(Clone)";
            var rt = root.transform;
            if (pos == null && !(src.transform.parentT is null) && (parent is null || worldStays)) { rt.lp = src.transform.position; rt.lr = src.transform.rotation; rt.ls = src.transform.lossyScale; }
            if (!(parent is null)) rt.SetParent(parent, worldStays && pos == null);
            if (pos != null) root.transform.position = pos.Value;
            if (rot != null) root.transform.rotation = rot.Value;
            Player.BringToLife(root);
            return root;
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        static GameObject CloneNode(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, true) { selfActive = src.selfActive, layer = src.layer, tag = src.tag, isStatic = src.isStatic };
            map[src] = dst;
            foreach (var c in src.comps)
            {
                Component d;
                if (c is Transform t)
                {
                    var dt = t is RectTransform ? dst.ReplaceTransform() : dst.transform;
                    dt.lp = t.lp; dt.lr = t.lr; dt.ls = t.ls;
                    d = dt;
                    if (t is RectTransform) pairs.Add((c, d));
                }
                else
                {
                    d = (Component)Activator.CreateInstance(c.GetType(), true);
                    d.go = dst;
                    dst.comps.Add(d);
                    pairs.Add((c, d));
                }
                map[c] = d;
            }
            foreach (var ch in src.transform.children)
            {
                var cd = CloneNode(ch.go, map, pairs);
                cd.transform.parentT = dst.transform;
                dst.transform.children.Add(cd.transform);
            }
            return dst;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields.Of(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal)) return v;
            // Past this depth values come back null, a lower limit than the ten levels of nesting
            // Unity serializes.
            if (depth > 7) return null;
            if (t.IsArray)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in list) r.Add(CloneValue(e, map, depth + 1));
                return r;
            }
            if (t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (!SerializedFields.IsSerializableType(t)) return t.IsValueType ? v : null;
            var copy = t.IsValueType ? v : CreateObject(t);
            if (t.IsValueType) copy = RuntimeHelpers.GetObjectValue(v);
            CopyFields(v, copy, map, depth + 1);
            if (copy is ISerializationCallbackReceiver cb) Safe(cb.OnAfterDeserialize);
            return copy;
        }

        internal static object CreateObject(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    internal static class AssetJson
    {
        [ThreadStatic] internal static GameObject prefabRoot;

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new StringEnumConverter(), new ObjectRefConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            Error = (s, e) => { Debug.LogWarning("JSON asset: " + e.ErrorContext.Error.Message); e.ErrorContext.Handled = true; }
        });

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType) =>
                typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!(objectType.Namespace ?? "").StartsWith("System") && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => Cloner.CreateObject(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                    c.OnDeserializedCallbacks.Add((o, ctx) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                return c;
            }
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                if ((type.Namespace ?? "").StartsWith("System") || (type.Namespace ?? "").StartsWith("Newtonsoft")) return base.CreateProperties(type, memberSerialization);
                var props = new List<JsonProperty>();
                foreach (var f in SerializedFields.Of(type))
                {
                    if (props.Any(p => p.PropertyName == f.Name)) continue;
                    var p = CreateProperty(f, memberSerialization);
                    p.PropertyName = f.Name; p.Readable = true; p.Writable = true; p.Ignored = false;
                    props.Add(p);
                }
                return props;
            }
        }

        sealed class ObjectRefConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                var tok = JToken.Load(reader);
                if (tok.Type == JTokenType.Null) return null;
                if (tok.Type == JTokenType.Object && typeof(ScriptableObject).IsAssignableFrom(t))
                    return Resources.BuildScriptable((JObject)tok, t, "");
                return Resolve(t, tok.ToString());
            }
        }

        internal static Object Resolve(Type t, string s)
        {
            if (s == null) return null;
            bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (sceneType && !(prefabRoot is null))
            {
                var tr = s.Length == 0 ? prefabRoot.transform : prefabRoot.transform.Find(s);
                if (!(tr is null)) return t == typeof(GameObject) ? tr.go : (Object)tr.go.GetComponent(t);
            }
            if (s.Length == 0) return null;
            var saved = prefabRoot;
            try { prefabRoot = null; return Resources.Load(s, t); }
            finally { prefabRoot = saved; }
        }

        internal static void Populate(JObject j, object target)
        {
            var copy = (JObject)j.DeepClone();
            copy.Remove("$type");
            var fields = SerializedFields.Of(target.GetType()).Select(f => f.Name).ToHashSet();
            var extra = copy.Properties().Where(p => !fields.Contains(p.Name)).ToList();
            using (var r = copy.CreateReader()) Serializer.Populate(r, target);
            foreach (var p in extra)
            {
                var prop = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop == null || !prop.CanWrite || prop.GetIndexParameters().Length > 0) continue;
                try { prop.SetValue(target, p.Value.ToObject(prop.PropertyType, Serializer)); }
                catch (Exception e) { Debug.LogWarning("JSON asset: " + p.Name + ": " + e.Message); }
            }
        }
    }
}
