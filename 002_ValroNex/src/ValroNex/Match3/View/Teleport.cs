/*
 * A teleport view initialized with its Direction.
 */
using ValroNex.Match3.FieldMechanics.Teleports;

namespace ValroNex.Match3.View
{
    public interface Teleport
    {
        void Initialize(Direction direction);
    }
}
