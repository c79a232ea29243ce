/*
 * Mobile connection generations: 2G, 3G and 4G, with 2G as zero.
 */
namespace ValroNex.Common
{
    public enum ConnectionType
    {
        Type_2G = 0,
        Type_3G = 1,
        Type_4G = 2,
    }
}
