/*
 * Applies one field modification to a field.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3
{
    public interface Modifications
    {
        void Modify(FieldModification modification, Field field);
    }
}
