using System;

namespace Discord
{
    // Lifetime of an injectable: Dialog and Level live until the next scene load, Unique gives a new
    // object on each resolve, every other scope lives as long as the Core.
    public enum InjectableScope
    {
        Global,
        Single,
        Singleton,
        Scene,
        Type,
        PerApp,
        Level,
        Dialog,
        Application,
        Bundle,
        Core,
        CrossSceneSingleton,
        DebugStateScope,
        Event,
        Game,
        Local,
        Main,
        Neutral,
        Project,
        ProjectLifetimeSingle,
        Root,
        Shared,
        Unique
    }

    public abstract class InjectableAttribute : Attribute
    {
        protected InjectableAttribute(InjectableScope scope = default(InjectableScope), string name = null)
        {
            Scope = scope;
            Name = name;
        }

        protected InjectableAttribute(InjectableScope scope, Type[] baseTypes, string name = null)
            : this(scope, name)
        {
            BaseTypes = baseTypes;
        }

        public InjectableScope Scope { get; set; }

        public string Name { get; set; }

        public Type[] BaseTypes { get; set; }

        public Type BaseType
        {
            get { return BaseTypes == null || BaseTypes.Length == 0 ? null : BaseTypes[0]; }
            set { BaseTypes = new[] { value }; }
        }

        public Type[] TypeBindings { get; set; }
    }
}
