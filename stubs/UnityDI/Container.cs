// Stand-in for the UnityDI library: the container (registration by type and name, Resolve, BuildUp).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityDI.Providers;

namespace UnityDI
{
    public class Container
    {
        private abstract class Entry
        {
            public abstract object Get(Container c, List<object> delayed);
        }

        private sealed class Entry<T> : Entry
        {
            private readonly IObjectProvider<T> provider;
            public Entry(IObjectProvider<T> provider) { this.provider = provider; }
            public override object Get(Container c, List<object> delayed) { return provider.GetObject(c, delayed); }
        }

        private sealed class Member
        {
            public Type Type;
            public string Name;
            public string Label;
            public Action<object, object> Set;
        }

        private static readonly Dictionary<Type, Member[]> members = new Dictionary<Type, Member[]>();
        private readonly Dictionary<(Type, string), Entry> entries = new Dictionary<(Type, string), Entry>();

        public Container()
        {
            RegisterInstance(this);
        }

        // --- registration ---
        public Container RegisterProvider<T>(IObjectProvider<T> provider, string name = null)
        {
            entries[(typeof(T), name)] = new Entry<T>(provider ?? throw new ContainerException($"Null provider registered for {typeof(T).FullName}"));
            return this;
        }

        public Container RegisterProvider(Type type, object provider, string name = null)
        {
            var itf = provider?.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IObjectProvider<>) && type.IsAssignableFrom(i.GetGenericArguments()[0]));
            if (itf == null)
                throw new ContainerException($"{provider?.GetType().FullName ?? "null"} is no IObjectProvider of {type.FullName}");
            var entryType = typeof(Entry<>).MakeGenericType(itf.GetGenericArguments()[0]);
            entries[(type, name)] = (Entry)Activator.CreateInstance(entryType, provider);
            return this;
        }

        public Container RegisterInstance<T>(T instance, string name = null) { return RegisterProvider<T>(new InstanceProvider<T>(instance), name); }
        public Container RegisterInstance(Type type, object instance, string name = null)
        {
            if (instance != null && !type.IsInstanceOfType(instance))
                throw new ContainerException($"{instance.GetType().FullName} is no {type.FullName}");
            return RegisterProvider(type, Activator.CreateInstance(typeof(InstanceProvider<>).MakeGenericType(type), instance), name);
        }

        // --- resolving ---
        public T Resolve<T>(string name = null) { return (T)Resolve(typeof(T), name); }

        public object Resolve(Type type, string name = null)
        {
            var delayed = new List<object>();
            var result = Resolve(type, name, delayed);
            CallOnInjected(delayed);
            return result;
        }

        public object Resolve(Type type, string name, List<object> delayedOnInjected)
        {
            Entry entry;
            if (!entries.TryGetValue((type, name), out entry))
                throw new ContainerException($"Can't resolve {Describe(type, name)}: it is not registered in the container");
            return entry.Get(this, delayedOnInjected);
        }

        // --- injection ---
        public void BuildUp(object obj)
        {
            var delayed = new List<object>();
            BuildUp(obj, delayed);
            CallOnInjected(delayed);
        }

        public void BuildUp(object obj, List<object> delayedOnInjected)
        {
            if (obj == null)
                return;
            foreach (var m in GetMembers(obj.GetType()))
            {
                object value;
                try
                {
                    value = Resolve(m.Type, m.Name, delayedOnInjected);
                }
                catch (ContainerException e)
                {
                    throw new ContainerException($"Can't inject {m.Label} of {obj.GetType().FullName}: {e.Message}", e);
                }
                m.Set(obj, value);
            }
            if (obj is IDependent && !delayedOnInjected.Contains(obj))
                delayedOnInjected.Add(obj);
        }

        private static void CallOnInjected(List<object> delayed)
        {
            foreach (var d in delayed)
                ((IDependent)d).OnInjected();
        }

        private static string Describe(Type type, string name)
        {
            return name == null ? type.FullName : $"{type.FullName} named \"{name}\"";
        }

        private static Member[] GetMembers(Type type)
        {
            lock (members)
            {
                Member[] result;
                if (members.TryGetValue(type, out result))
                    return result;
                var list = new List<Member>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(flags))
                    {
                        var a = f.GetCustomAttribute<DependencyAttribute>();
                        if (a != null)
                            list.Add(new Member { Type = f.FieldType, Name = a.Name, Label = $"field {f.Name} ({Describe(f.FieldType, a.Name)})", Set = f.SetValue });
                    }
                    foreach (var p in t.GetProperties(flags))
                    {
                        var a = p.GetCustomAttribute<DependencyAttribute>();
                        if (a == null)
                            continue;
                        var setter = p.GetSetMethod(true);
                        if (setter == null)
                            throw new ContainerException($"Dependency property {t.FullName}.{p.Name} has no setter");
                        list.Add(new Member { Type = p.PropertyType, Name = a.Name, Label = $"property {p.Name} ({Describe(p.PropertyType, a.Name)})", Set = (o, v) => setter.Invoke(o, new[] { v }) });
                    }
                }
                result = list.ToArray();
                members[type] = result;
                return result;
            }
        }
    }
}
