/*
 * Delegate with the same parameters as Modifications.Modify, so that method can be passed wherever
 * this is expected.
 */
using ValroNex.Match3.FieldModifications;

namespace ValroNex.Match3.PositionMechanics
{
    public delegate void AddModification(FieldModification modification, Field field);
}
