/*
 * Choice between the current dialog and a new one.
 */
namespace ValroNex.UI
{
    public enum TargetDialog
    {
        CURRENT,
        NEW
    }
}
