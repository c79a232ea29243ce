// Stand-in for the Opencoding debug console: [CommandHandler] methods, registered per object or type and run by name from a typed line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CommandHandlerAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public static class CommandHandlers
    {
        private sealed class Handler
        {
            public object Target;
            public MethodInfo Method;
            public string Description;
        }

        private static readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterCommandHandlers(object instanceOrType)
        {
            var type = instanceOrType as Type ?? instanceOrType.GetType();
            var target = instanceOrType is Type ? null : instanceOrType;
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | (target != null ? BindingFlags.Instance : 0);
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    var attr = m.GetCustomAttribute<CommandHandlerAttribute>();
                    if (attr != null)
                        handlers[attr.Name ?? m.Name] = new Handler { Target = m.IsStatic ? null : target, Method = m, Description = attr.Description };
                }
            }
        }

        public static void UnregisterCommandHandlers(object instanceOrType)
        {
            var type = instanceOrType as Type;
            foreach (var key in handlers.Where(kv => type != null ? kv.Value.Method.DeclaringType.IsAssignableFrom(type) && kv.Value.Target == null : ReferenceEquals(kv.Value.Target, instanceOrType))
                         .Select(kv => kv.Key).ToList())
                handlers.Remove(key);
        }

        public static IEnumerable<string> Names => handlers.Keys.OrderBy(k => k, StringComparer.OrdinalIgnoreCase);

        // Runs `Name arg1 arg2 ...` (arguments may be "quoted"); reports problems to the log and returns whether the handler ran.
        public static bool Execute(string line)
        {
            var args = Split(line);
            if (args.Count == 0)
                return false;
            var name = args[0];
            args.RemoveAt(0);
            Handler handler;
            if (!handlers.TryGetValue(name, out handler))
            {
                Debug.LogWarning($"Unknown command '{name}'. Commands: {string.Join(", ", Names)}");
                return false;
            }
            if (handler.Target is UnityEngine.Object uo && uo == null)
            {
                handlers.Remove(name);
                Debug.LogWarning($"Command '{name}': its object was destroyed");
                return false;
            }
            object[] values;
            string error;
            if (!Convert(handler.Method.GetParameters(), args, out values, out error))
            {
                Debug.LogWarning($"Command '{name}': {error}. Usage: {Usage(name, handler)}");
                return false;
            }
            object result;
            try
            {
                result = handler.Method.Invoke(handler.Target, values);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return false;
            }
            if (handler.Method.ReturnType != typeof(void))
                Debug.Log($"{name}: {Describe(result)}");
            return true;
        }

        private static string Describe(object value)
        {
            if (value is string || !(value is IEnumerable e))
                return value?.ToString() ?? "null";
            return "[" + string.Join(", ", e.Cast<object>().Select(Describe)) + "]";
        }

        private static string Usage(string name, Handler handler)
        {
            var ps = handler.Method.GetParameters().Select(p => p.HasDefaultValue ? $"[{p.ParameterType.Name} {p.Name}]" : $"{p.ParameterType.Name} {p.Name}");
            return string.Join(" ", new[] { name }.Concat(ps)) + (handler.Description != null ? " - " + handler.Description : "");
        }

        private static List<string> Split(string line)
        {
            var result = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line ?? "")
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (any) result.Add(current.ToString());
                    current.Clear();
                    any = false;
                }
                else { current.Append(c); any = true; }
            }
            if (any) result.Add(current.ToString());
            return result;
        }

        private static bool Convert(ParameterInfo[] ps, List<string> args, out object[] values, out string error)
        {
            values = new object[ps.Length];
            error = null;
            var next = 0;
            for (var i = 0; i < ps.Length; i++)
            {
                var type = ps[i].ParameterType;
                var elementType = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (elementType != null && type != typeof(string))
                {
                    // A list takes the arguments left over after one for each parameter that follows it.
                    var count = Math.Max(0, args.Count - next - (ps.Length - 1 - i));
                    var items = Array.CreateInstance(elementType, count);
                    for (var k = 0; k < count; k++, next++)
                    {
                        if (!TryParse(args[next], elementType, out var item, out error))
                            return false;
                        items.SetValue(item, k);
                    }
                    values[i] = type.IsArray ? items : Activator.CreateInstance(type, items);
                }
                else if (next < args.Count)
                {
                    if (!TryParse(args[next++], type, out values[i], out error))
                        return false;
                }
                else if (ps[i].IsOptional)
                {
                    values[i] = ps[i].DefaultValue == DBNull.Value || ps[i].DefaultValue == Type.Missing ? null : ps[i].DefaultValue;
                }
                else
                {
                    error = $"expected {ps.Count(p => !p.IsOptional)} argument(s), got {args.Count}";
                    return false;
                }
            }
            if (next < args.Count)
            {
                error = $"expected at most {ps.Length} argument(s), got {args.Count}";
                return false;
            }
            return true;
        }

        private static bool TryParse(string text, Type type, out object value, out string error)
        {
            value = null;
            error = null;
            var inv = CultureInfo.InvariantCulture;
            try
            {
                if (type == typeof(string)) value = text;
                else if (type.IsEnum) value = Enum.Parse(type, text, true);
                else if (type == typeof(bool))
                {
                    switch (text.ToLowerInvariant())
                    {
                        case "true": case "1": case "yes": case "on": value = true; break;
                        case "false": case "0": case "no": case "off": value = false; break;
                        default: throw new FormatException();
                    }
                }
                else if (type.IsPrimitive || type == typeof(decimal)) value = System.Convert.ChangeType(text, type, inv);
                else
                {
                    error = $"can't enter a value of type {type.Name} ('{text}')";
                    return false;
                }
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException)
            {
                error = $"'{text}' is not a valid {type.Name}";
                return false;
            }
        }
    }
}

namespace Opencoding.CommandHandlerSystem.Attributes
{
    // The callers import this namespace; the attribute they use lives in Opencoding.CommandHandlerSystem.
    public static class AttributesNamespace { }
}

namespace Opencoding.Shared.Injection.Attributes
{
    // The callers import this namespace without using a member of it.
    public static class InjectionAttributesNamespace { }
}
