// Stand-in for the IntelliJ code annotations (namespace IntelliJ.Lang.Annotations, which JetBrains.Annotations does not provide).
using System;

namespace IntelliJ.Lang.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute { }
}
