// Stand-in for the FullSerializer library: fsSerializer, mapping objects to fsData with Newtonsoft.Json under FullSerializer's rules.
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

namespace FullSerializer
{
    /// <summary>
    /// Maps objects to fsData by writing them with Newtonsoft.Json into a JToken and converting
    /// that, and maps back by turning fsData into a token, then populating or deserializing.
    /// Converters reach nested members through the Bridge set on resolver contracts, and any
    /// exception becomes a failed fsResult. FullSerializer marks repeated references with $id and
    /// $ref. Here a member that loops back to an object being written is dropped instead.
    /// </summary>
    public class fsSerializer
    {
        private readonly List<fsBaseConverter> converters = new List<fsBaseConverter>();
        private JsonSerializer json;

        private static readonly fsSerializer plain = new fsSerializer();
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        public void AddConverter(fsBaseConverter converter)
        {
            converter.Serializer = this;
            // Inserting at the front lets the latest converter for a ModelType win, and only
            // fsDirectConverter instances are matched, by exact type. Clearing json makes the next
            // use rebuild the settings.
            converters.Insert(0, converter);
            json = null;
        }

        internal fsBaseConverter GetConverter(Type type)
        {
            foreach (var c in converters)
            {
                if (c is fsDirectConverter d && d.ModelType == type)
                    return c;
            }
            var attr = type.GetCustomAttribute<fsObjectAttribute>(false);
            if (attr?.Converter != null)
            {
                var c = (fsBaseConverter)Activator.CreateInstance(attr.Converter, true);
                c.Serializer = this;
                return c;
            }
            return null;
        }

        private JsonSerializer Json
        {
            get
            {
                if (json == null)
                {
                    if (converters.Count == 0 && this != plain)
                        return plain.Json;
                    json = JsonSerializer.Create(new JsonSerializerSettings
                    {
                        ContractResolver = new Resolver(this),
                        TypeNameHandling = TypeNameHandling.Auto,
                        SerializationBinder = new Binder(),
                        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                        ObjectCreationHandling = ObjectCreationHandling.Replace,
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore,
                        DateParseHandling = DateParseHandling.None,
                        FloatParseHandling = FloatParseHandling.Double,
                        Converters = { new StringEnumConverter(), new TypeConverter(), new TypeKeyDictionaryConverter() },
                    });
                }
                return json;
            }
        }

        public fsResult TrySerialize<T>(T instance, out fsData data) { return TrySerialize(typeof(T), instance, out data); }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = fsData.Null;
            try
            {
                if (instance == null)
                    return fsResult.Success;
                var converter = GetConverter(instance.GetType());
                if (converter != null)
                    return converter.TrySerialize(instance, out data, storageType);
                using (var writer = new JTokenWriter())
                {
                    Json.Serialize(writer, instance, storageType);
                    data = fsJsonParser.FromToken(writer.Token);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail($"Can't serialize {instance?.GetType().FullName}: {e.Message}");
            }
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object obj = instance;
            var result = TryDeserialize(data, typeof(T), ref obj);
            if (result.Succeeded)
                instance = (T)obj;
            return result;
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                if (data == null || data.IsNull)
                {
                    // Null data gives the default for value types, such as 0 for int, and null
                    // otherwise, without consulting any converter.
                    result = storageType.IsValueType ? Activator.CreateInstance(storageType) : null;
                    return fsResult.Success;
                }
                var converter = GetConverter(storageType);
                if (converter != null)
                {
                    if (result == null)
                        result = converter.CreateInstance(data, storageType);
                    return converter.TryDeserialize(data, ref result, storageType);
                }
                var token = fsJsonParser.ToToken(data);
                var contract = result == null ? null : Json.ContractResolver.ResolveContract(result.GetType());
                // An existing class instance with an object or dictionary contract is filled in
                // place from a JSON object. Members absent from the data keep their values, and
                // with Replace, nested members that are present get new objects. Anything else
                // replaces result.
                if (token is JObject && (contract is JsonObjectContract || contract is JsonDictionaryContract) && !result.GetType().IsValueType)
                {
                    using (var reader = token.CreateReader())
                        Json.Populate(reader, result);
                }
                else
                {
                    using (var reader = token.CreateReader())
                        result = Json.Deserialize(reader, storageType);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail($"Can't deserialize {storageType.FullName} from {data}: {e.Message}");
            }
        }

        internal static object CreateObject(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // With no parameterless constructor, the object stays uninitialized: no constructor
            // runs and field initializers are skipped.
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // Members per FullSerializer's rules: public fields, auto-properties with a public getter, and any field or
        // property marked [fsProperty] or [SerializeField]; [NonSerialized] ones are skipped.
        private sealed class Resolver : DefaultContractResolver
        {
            private readonly fsSerializer owner;
            public Resolver(fsSerializer owner) { this.owner = owner; }

            protected override JsonContract CreateContract(Type objectType)
            {
                var contract = base.CreateContract(objectType);
                var converter = owner.GetConverter(objectType);
                if (converter != null)
                    contract.Converter = new Bridge(converter);
                if (contract is JsonObjectContract oc && !objectType.IsValueType && !objectType.IsAbstract && !objectType.IsInterface
                    && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    oc.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    oc.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var result = new List<MemberInfo>();
                var names = new HashSet<string>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var m in t.GetMembers(flags))
                    {
                        if (Include(m) && names.Add(NameOf(m)))
                            result.Add(m);
                    }
                }
                return result;
            }

            private static bool Include(MemberInfo m)
            {
                if (m.IsDefined(typeof(NonSerializedAttribute)))
                    return false;
                // SerializeField is matched by class name, so any attribute named SerializeField
                // counts.
                var marked = m.IsDefined(typeof(fsPropertyAttribute)) || m.GetCustomAttributes().Any(a => a.GetType().Name == "SerializeField");
                if (m is FieldInfo f)
                    return !f.IsLiteral && !f.Name.Contains('<') && (marked || (f.IsPublic && !f.IsInitOnly));
                if (m is PropertyInfo p)
                {
                    if (p.GetIndexParameters().Length > 0 || p.GetGetMethod(true) == null || p.GetSetMethod(true) == null)
                        return false;
                    // An unmarked property needs a public, compiler-generated getter, as on an
                    // auto-property. A marked one may be private, but both need a getter and a
                    // setter.
                    return marked || (p.GetGetMethod() != null && p.GetGetMethod(true).IsDefined(typeof(CompilerGeneratedAttribute)));
                }
                return false;
            }

            private static string NameOf(MemberInfo m) { return m.GetCustomAttribute<fsPropertyAttribute>()?.Name ?? m.Name; }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = NameOf(member);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }
        }

        private sealed class Bridge : JsonConverter
        {
            private readonly fsBaseConverter converter;
            public Bridge(fsBaseConverter converter) { this.converter = converter; }
            public override bool CanConvert(Type objectType) { return true; }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                converter.TrySerialize(value, out var data, value?.GetType()).AssertSuccess();
                fsJsonParser.ToToken(data ?? fsData.Null).WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var data = fsJsonParser.FromToken(JToken.Load(reader));
                var instance = existingValue ?? (data.IsNull ? null : converter.CreateInstance(data, objectType));
                converter.TryDeserialize(data, ref instance, objectType).AssertSuccess();
                return instance;
            }
        }

        private sealed class Binder : ISerializationBinder
        {
            public void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = serializedType.FullName;
            }

            public Type BindToType(string assemblyName, string typeName) { return FindType(typeName); }
        }

        internal static Type FindType(string name)
        {
            lock (typesByName)
            {
                if (typesByName.TryGetValue(name, out var type))
                    return type;
                // Found types are cached by full name for all serializers. An unknown name throws,
                // which the Try methods report as a failure.
                type = Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                    ?? throw new JsonSerializationException($"Unknown type {name}");
                typesByName[name] = type;
                return type;
            }
        }

        private sealed class TypeConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Type).IsAssignableFrom(objectType); }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteValue(((Type)value).FullName); }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return reader.TokenType == JsonToken.Null ? null : FindType((string)reader.Value);
            }
        }

        // Dictionaries keyed by Type are objects keyed by the type's full name.
        private sealed class TypeKeyDictionaryConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                var d = objectType.GetInterfaces().Concat(new[] { objectType }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
                return d != null && d.GetGenericArguments()[0] == typeof(Type) && !objectType.IsInterface && !objectType.IsAbstract;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var valueType = ValueType(value.GetType());
                writer.WriteStartObject();
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    writer.WritePropertyName(((Type)e.Key).FullName);
                    serializer.Serialize(writer, e.Value, valueType);
                }
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                    return null;
                var dict = (IDictionary)(existingValue ?? Activator.CreateInstance(objectType));
                dict.Clear();
                var valueType = ValueType(objectType);
                foreach (var p in JObject.Load(reader).Properties())
                {
                    using (var r = p.Value.CreateReader())
                        dict[FindType(p.Name)] = serializer.Deserialize(r, valueType);
                }
                return dict;
            }

            private static Type ValueType(Type t)
            {
                return t.GetInterfaces().Concat(new[] { t }).First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)).GetGenericArguments()[1];
            }
        }
    }
}
