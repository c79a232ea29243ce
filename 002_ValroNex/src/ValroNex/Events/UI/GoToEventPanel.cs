/*
 * Shows, hides or sets the visibility of a panel, and reports whether it is active.
 */
namespace ValroNex.Events.UI
{
  public interface GoToEventPanel
  {
    void Show();
    void Hide();

    void SetVisible( bool newVisible );

    bool IsActive { get; }
  }
}
