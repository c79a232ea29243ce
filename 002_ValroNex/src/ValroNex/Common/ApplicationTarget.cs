/*
 * Application targets, ordered from dev through qa, qa2 and stage to prod.
 */
namespace ValroNex.Common
{
    public enum ApplicationTarget
    {
        dev = 0,
        qa = 1,
        qa2 = 2,
        stage = 3,
        prod = 4,
    }
}
