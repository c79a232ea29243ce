/// <summary>
/// Lets a tab button be switched between selected and not selected.
/// </summary>
public interface ITabButton
{
    void SetSelected(bool selected);
}
