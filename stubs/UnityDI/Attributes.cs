// Stand-in for the UnityDI library: the [Dependency] attribute and the IDependent callback.
using System;

namespace UnityDI
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute() { }
        public DependencyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public interface IDependent
    {
        void OnInjected();
    }

    public class ContainerException : Exception
    {
        public ContainerException(string message) : base(message) { }
        public ContainerException(string message, Exception inner) : base(message, inner) { }
    }
}
