/*
 * Three indicator display modes: BigNotHide, Big and Small.
 */
namespace ValroNex.Wishes
{
    public enum WishIndicatorMode
    {
        BigNotHide,
        Big,
        Small
    }
}
