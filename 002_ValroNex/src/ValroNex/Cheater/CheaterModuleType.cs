/*
 * Two cheater module kinds, Ordinary as zero and Custom as one.
 */
namespace ValroNex.Cheater
{
    public enum CheaterModuleType
    {
        Ordinary = 0,
        Custom = 1,
    }
}
