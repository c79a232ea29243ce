/*
 * Wish reward contract exposing a jewel count.
 */
namespace ValroNex.Wishes.Sequence
{
    public interface WishReward
    {
        int Jewels { get; }
    }
}
