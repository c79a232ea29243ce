/*
 * Where to search for a component: on itself, its parent or its children.
 */
namespace ValroNex
{
    public enum ComponentLocation
    {
        Self = 0,
        Parent = 1,
        Children = 2,
    }
}
