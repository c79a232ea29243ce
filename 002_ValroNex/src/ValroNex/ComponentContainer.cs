/*
 * Generic component store: add returns the component it was given, get looks up by type, and
 * remove takes an object.
 */
namespace ValroNex
{
    public interface ComponentContainer
    {
        T AddComponent<T>(T component) where T : class;
        T GetComponent<T>() where T : class;
        void RemoveComponent(object obj);
    }
}
