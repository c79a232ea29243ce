/*
 * Show and hide contract; instantly defaults to false for both.
 */
namespace ValroNex.UI
{
    public interface UiElement
    {
        void Show(bool instantly = false);

        void Hide(bool instantly = false);
    }
}
