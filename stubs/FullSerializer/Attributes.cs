// Stand-in for the FullSerializer library: its attributes.
using System;

namespace FullSerializer
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute
    {
        public string Name;
        public fsPropertyAttribute() { }
        public fsPropertyAttribute(string name) { Name = name; }
    }

    // Missing keys never fail deserialization here; the attribute only marks the member.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsOptionalAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class fsObjectAttribute : Attribute
    {
        public Type Converter;
        public fsObjectAttribute() { }
    }
}
