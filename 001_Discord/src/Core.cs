using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityDI;
using UnityDI.Providers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Discord
{
    // The framework's hub: the DI container of every [Injectable*] type, and the game's lifetime events.
    public class Core : MonoBehaviour
    {
        private class Registration
        {
            public Type type;
            public InjectableAttribute attribute;
            public IReference reference;
            public List<IReference> links = new List<IReference>();

            public void Reset()
            {
                reference.Reset();
                links.ForEach(link => link.Reset());
            }
        }

        private class ReferenceProvider<T> : IObjectProvider<T>
        {
            private readonly Registration registration;

            public ReferenceProvider(Registration registration)
            {
                this.registration = registration;
            }

            public T GetObject(Container container, List<object> delayedOnInjected)
            {
                if (registration.attribute.Scope == InjectableScope.Unique)
                {
                    registration.reference.Reset();
                }
                return (T)registration.reference.Value;
            }

            public IEnumerator GetObjectAsync(Action<T> onReady, Container container, List<object> delayedOnInjected)
            {
                onReady(GetObject(container, delayedOnInjected));
                yield break;
            }
        }

        private class LinkedReference<T> : Reference<T>
        {
            private readonly IReference source;

            public LinkedReference(IReference source)
            {
                this.source = source;
            }

            protected override void CreateValue()
            {
                value = (T)source.Value;
            }
        }

        private class SceneObjectReference<T> : Reference<T>
        {
            private readonly string scenePath;

            public SceneObjectReference(string scenePath)
            {
                this.scenePath = scenePath;
            }

            protected override void CreateValue()
            {
                var found = string.IsNullOrEmpty(scenePath) ? FindObjectOfType(typeof(T)) : GameObject.Find(scenePath).GetComponent(typeof(T));
                value = (T)(object)found;
            }
        }

        private class ProviderReference<T> : Reference<T>
        {
            private readonly IObjectProvider<T> provider;
            private readonly Container container;

            public ProviderReference(IObjectProvider<T> provider, Container container)
            {
                this.provider = provider;
                this.container = container;
            }

            protected override void CreateValue()
            {
                value = provider.GetObject(container, new List<object>());
            }
        }

        private static AssetBundleLoader assetBundleLoader;
        private static Core instance;
        private static string configName = "config";

        private readonly List<Registration> registrations = new List<Registration>();
        private readonly Dictionary<string, Type> rpcComponents = new Dictionary<string, Type>();
        private readonly List<Func<bool>> readinessChecks = new List<Func<bool>>();
        private Container container;
        private bool stopped;

        public event Action onStart;
        public event Action onStartLate;
        public event Action onStop;
        public event Action onUpdate;
        public event Action onSceneLoaded;
        public event Action onApplicationFocus;
        public event Action onApplicationPause;

        // Made on first use, before the Core: content bundles load while the game starts.
        public static AssetBundleLoader AssetBundleLoader
        {
            get
            {
                if (assetBundleLoader == null)
                {
                    var loaderObject = new GameObject("AssetBundleLoader");
                    DontDestroyOnLoad(loaderObject);
                    assetBundleLoader = loaderObject.AddComponent<AssetBundleLoader>();
                }
                return assetBundleLoader;
            }
        }

        public static string ConfigName
        {
            get { return configName; }
        }

        public static void SetConfigName(string name)
        {
            configName = name;
        }

        public static void CreateCoreAsync(Action onComplete)
        {
            var coreObject = new GameObject("Core");
            DontDestroyOnLoad(coreObject);
            var core = coreObject.AddComponent<Core>();
            core.StartCoroutine(core.StartCore(onComplete));
        }

        public static void BuildUp(object obj)
        {
            if (instance == null)
            {
                Log.Warning("Core.BuildUp({0}) before the Core is created", obj);
                return;
            }
            instance.container.BuildUp(obj);
        }

        public static void StopAndDestroyAndDestroyStorageIfYouWant(bool destroyStorage)
        {
            if (instance == null)
            {
                return;
            }
            instance.Stop();
            if (destroyStorage)
            {
                instance.container.Resolve<FileStorage>().Delete();
            }
            Destroy(instance.gameObject);
            instance = null;
        }

        internal static object ResolveRpcComponent(string name)
        {
            Type type;
            return instance != null && instance.rpcComponents.TryGetValue(name, out type) ? instance.container.Resolve(type) : null;
        }

        public void WatchForReadiness(Func<bool> isReady)
        {
            readinessChecks.Add(isReady);
        }

        private void Awake()
        {
            instance = this;
            container = new Container();
            container.RegisterInstance(this);
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private IEnumerator StartCore(Action onComplete)
        {
            Resources.Load<Config>(ConfigName).RegisterIn(container);
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(GetTypes))
            {
                foreach (InjectableAttribute attribute in type.GetCustomAttributes(typeof(InjectableAttribute), false))
                {
                    try
                    {
                        Register(type, attribute);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Can't register {0}: {1}", type.FullName, e.Message);
                    }
                }
                var rpcComponent = (RPCComponentAttribute)type.GetCustomAttribute(typeof(RPCComponentAttribute), false);
                if (rpcComponent != null)
                {
                    rpcComponents[rpcComponent.Name] = rpcComponent.BaseType;
                }
            }
            CreateObjects();
            Raise(onStart);
            while (!readinessChecks.All(isReady => isReady()))
            {
                yield return null;
            }
            Raise(onStartLate);
            Log.Info("Core created");
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(type => type != null);
            }
        }

        private void Register(Type type, InjectableAttribute attribute)
        {
            var registration = new Registration { type = type, attribute = attribute, reference = CreateReference(type, attribute) };
            registrations.Add(registration);
            var keys = new[] { type }.Concat(attribute.BaseTypes ?? new Type[0]).Concat(attribute.TypeBindings ?? new Type[0]).Where(key => key != null).Distinct();
            foreach (var key in keys)
            {
                container.RegisterProvider(key, Activator.CreateInstance(typeof(ReferenceProvider<>).MakeGenericType(key), registration), attribute.Name);
                var link = (IReference)Activator.CreateInstance(typeof(LinkedReference<>).MakeGenericType(key), registration.reference);
                registration.links.Add(link);
                container.RegisterInstance(typeof(Reference<>).MakeGenericType(key), link, attribute.Name);
            }
        }

        private IReference CreateReference(Type type, InjectableAttribute attribute)
        {
            var asset = attribute as InjectableAssetAttribute;
            if (asset != null)
            {
                return (IReference)Activator.CreateInstance(typeof(AssetReference<>).MakeGenericType(type), asset.ResourcePath ?? type.Name, asset.AssetBundle);
            }
            var sceneObject = attribute as InjectableSceneObjectAttribute;
            if (sceneObject != null)
            {
                return (IReference)Activator.CreateInstance(typeof(SceneObjectReference<>).MakeGenericType(type), sceneObject.ScenePath);
            }
            var provider = attribute as InjectableProviderAttribute;
            if (provider != null)
            {
                return (IReference)Activator.CreateInstance(typeof(ProviderReference<>).MakeGenericType(type), Activator.CreateInstance(provider.ProviderType), container);
            }
            return (IReference)Activator.CreateInstance(typeof(ObjectReference<>).MakeGenericType(type));
        }

        // Objects live from the start, so that each can hook the start events; per-scene ones wait for use.
        private void CreateObjects()
        {
            foreach (var registration in registrations.Where(r => r.attribute is InjectableObjectAttribute && !IsSceneScoped(r.attribute)))
            {
                try
                {
                    var created = registration.reference.Value;
                }
                catch (Exception e)
                {
                    Log.Error("Can't create {0}: {1}", registration.type.FullName, e);
                }
            }
        }

        private static bool IsSceneScoped(InjectableAttribute attribute)
        {
            return attribute is InjectableSceneObjectAttribute || attribute.Scope == InjectableScope.Dialog || attribute.Scope == InjectableScope.Level;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            ResetSceneScoped();
            Raise(onSceneLoaded);
        }

        // The next scene's objects resolve theirs while it loads, before sceneLoaded: the old ones are gone.
        private void OnSceneUnloaded(Scene scene)
        {
            ResetSceneScoped();
        }

        private void ResetSceneScoped()
        {
            foreach (var registration in registrations.Where(r => IsSceneScoped(r.attribute)))
            {
                registration.Reset();
            }
        }

        private void Update()
        {
            Raise(onUpdate);
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Raise(onApplicationFocus);
            }
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                Raise(onApplicationPause);
            }
        }

        private void OnApplicationQuit()
        {
            Stop();
            container.Resolve<Storage>().Save(true);
        }

        private void Stop()
        {
            if (!stopped)
            {
                stopped = true;
                Raise(onStop);
            }
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
            if (instance == this)
            {
                instance = null;
            }
        }

        // Each handler on its own: one failing handler does not keep the others from their event.
        private static void Raise(Action action)
        {
            if (action == null)
            {
                return;
            }
            foreach (Action handler in action.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
