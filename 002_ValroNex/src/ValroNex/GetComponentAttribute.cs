/*
 * Marks a field for BaseMonoBehaviour.ResolveComponents to fill from this object, its parents or
 * its children. ChildName matters only for the children search, and the subclass presets that
 * location.
 */
using System;

namespace ValroNex
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class GetComponentAttribute : Attribute
    {
        public GetComponentAttribute(ComponentLocation location = ComponentLocation.Self)
        {
            Location = location;
        }

        public ComponentLocation Location { get; set; }
        public string ChildName { get; set; }
    }

    public class GetComponentInChildrenAttribute : GetComponentAttribute
    {
        public GetComponentInChildrenAttribute() : base(ComponentLocation.Children) { }
    }
}
