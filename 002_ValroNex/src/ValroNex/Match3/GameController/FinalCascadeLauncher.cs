/*
 * Launching and then processing the final cascade on a field; with no access modifier, the
 * interface is internal to its assembly.
 */
using ValroNex.Utils;
using ValroNex.Match3.Animal;

namespace ValroNex.Match3.GameController
{
    interface FinalCascadeLauncher
    {
        void Launch(Field field);
        void Process(Field field);
    }
}
