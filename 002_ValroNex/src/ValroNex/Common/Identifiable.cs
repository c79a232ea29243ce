/*
 * Anything that can report an integer id through GetId.
 */
namespace ValroNex.Common
{
    public interface Identifiable
    {
        int GetId();
    }
}
