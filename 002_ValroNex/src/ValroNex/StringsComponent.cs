/*
 * Takes a params array through SetParameters and has a separate Fill call.
 */
namespace ValroNex
{
    public interface StringsComponent
    {
        void SetParameters(params object[] parameters);
        void Fill();
    }
}
