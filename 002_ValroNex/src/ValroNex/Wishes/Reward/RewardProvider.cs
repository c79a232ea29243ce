/*
 * Exposes a RewardHandler from the Rewards namespace.
 */
namespace ValroNex.Wishes.Reward
{
    public interface RewardProvider
    {
        Rewards.RewardHandler RewardHandler { get; }
    }
}
