/*
 * Road handling on a field, with a separate call to report a swap.
 */
namespace ValroNex.Match3.FieldMechanics
{
    public interface RoadMechanic
    {
        void Process(Field field);
        void NotifySwap(Field field);
    }
}
