namespace ValroNex.UI
{
    public class FarmUpdateWindow : WindowBehaviour
    {
    }
}
