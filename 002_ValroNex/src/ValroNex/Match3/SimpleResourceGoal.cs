/*
 * Goal whose chip type comes from looking up the resource in Tools.chipTypeToResourceConverter,
 * where an unknown resource leaves default(ChipType).
 */
using ValroNex.Wishes;

namespace ValroNex.Match3
{
    public class SimpleResourceGoal : ResourceGoal
    {
        ChipType chipType;

        public SimpleResourceGoal(Settings settings) : base (settings) 
        {
            Tools.chipTypeToResourceConverter.TryGetValue(settings.Resource, out chipType);
        }

        public ChipType ChipType { get { return chipType; } }
    }
}
