namespace ValroNex.UI
{
    public class UiCanvas : BaseMonoBehaviour
    {
    }
}
