/*
 * Reward dialog setup from a resource sprite and count, coins and experience.
 */
using UnityEngine;

namespace ValroNex.Wishes
{
    public interface WishRewardDialog
    {
        void Init(Sprite resourceSprite, int resourceCount, int coinsReward, int experienceReward);
    }
}
