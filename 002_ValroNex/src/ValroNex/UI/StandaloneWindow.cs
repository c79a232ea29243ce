/*
 * Standalone window contract with Init, Show and Hide.
 */
namespace ValroNex.UI
{
    public interface StandaloneWindow
    {
        void Init();
        void Show();
        void Hide();
    }
}
