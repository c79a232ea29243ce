/*
 * Wish contract extended with a Dispose method.
 */
namespace ValroNex.Wishes
{
    public interface ManagedWish : Wish
    {
        void Dispose();
    }
}
