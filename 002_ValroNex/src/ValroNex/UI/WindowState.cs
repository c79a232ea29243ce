/*
 * Window lifecycle states, numbered from zero in declaration order.
 */
namespace ValroNex.UI
{
    public enum WindowState
    {
        NOT_SHOWED_YET,
        PREPARED_TO_SHOW,
        SHOWING,
        PREPARED_TO_HIDE,
        HIDDEN,
        PREPARED_TO_CLOSE,
        CLOSED
    }
}
