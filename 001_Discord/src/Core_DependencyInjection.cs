/*
 * Declares the class attributes that mark types for registration in the dependency container, as
 * plain objects, through a provider type, as loaded assets, or as scene objects. Every one allows
 * several instances on one class and is not inherited by subclasses, so each derived type must be
 * marked on its own. They only carry data: scope, base types, name, and asset or scene paths.
 */
namespace Discord
{
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class InjectableObjectAttribute : InjectableAttribute
    {
        /// <summary>
        /// Passes default(InjectableScope), the enum's zero value, so the scope is whatever member
        /// that value is.
        /// </summary>
        public InjectableObjectAttribute(params System.Type[] baseTypes)
            : base(default(InjectableScope), baseTypes)
        {
        }

        public InjectableObjectAttribute(InjectableScope scope, params System.Type[] baseTypes)
            : base(scope, baseTypes)
        {
        }

        public InjectableObjectAttribute(InjectableScope scope)
            : base(scope)
        {
        }

        public InjectableObjectAttribute(InjectableScope scope, string name)
            : base(scope, name)
        {
        }

        /// <summary>
        /// The name is optional and is passed on as null when omitted.
        /// </summary>
        public InjectableObjectAttribute(InjectableScope scope, System.Type[] baseTypes, string name = null)
            : base(scope, baseTypes, name)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class InjectableProviderAttribute : InjectableAttribute
    {
        /// <summary>
        /// The scope is always InjectableScope.Type, and the type that supplies the instance is
        /// kept in ProviderType.
        /// </summary>
        public InjectableProviderAttribute(System.Type providerType, string name = null)
            : base(InjectableScope.Type, name)
        {
            ProviderType = providerType;
        }

        public System.Type ProviderType { get; private set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class InjectableAssetAttribute : InjectableAttribute
    {
        /// <summary>
        /// With this constructor ResourcePath stays null unless it is set through the Path named
        /// argument.
        /// </summary>
        public InjectableAssetAttribute()
        {
        }

        public InjectableAssetAttribute(string resourcePath)
        {
            ResourcePath = resourcePath;
        }

        public InjectableAssetAttribute(InjectableScope scope, string resourcePath)
            : base(scope)
        {
            ResourcePath = resourcePath;
        }

        public InjectableAssetAttribute(InjectableScope scope, string resourcePath, string name)
            : base(scope, name)
        {
            ResourcePath = resourcePath;
        }

        /// <summary>
        /// A single base type is wrapped in a one-element array so it reaches the same base
        /// constructor as the array overload.
        /// </summary>
        public InjectableAssetAttribute(InjectableScope scope, string resourcePath, System.Type baseType, string name = null)
            : base(scope, new[] { baseType }, name)
        {
            ResourcePath = resourcePath;
        }

        public InjectableAssetAttribute(InjectableScope scope, string resourcePath, System.Type[] baseTypes, string name = null)
            : base(scope, baseTypes, name)
        {
            ResourcePath = resourcePath;
        }

        public string ResourcePath { get; private set; }

        /// <summary>
        /// ResourcePath has a private setter and so cannot be a named attribute argument. Path is
        /// its public read-write alias, which allows syntax like Path = "...".
        /// </summary>
        public string Path { get { return ResourcePath; } set { ResourcePath = value; } }

        /// <summary>
        /// AssetBundle has no constructor parameter and is set only as a named argument.
        /// </summary>
        public string AssetBundle { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class InjectableSceneObjectAttribute : InjectableAttribute
    {
        /// <summary>
        /// The scope is fixed to InjectableScope.Type.
        /// </summary>
        public InjectableSceneObjectAttribute()
            : base(InjectableScope.Type)
        {
        }

        private InjectableScope Scope { get; set; }

        public string ScenePath { get; set; }
    }
}
