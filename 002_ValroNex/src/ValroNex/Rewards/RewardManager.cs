/*
 * Declares a reward manager with only an empty parameterless constructor.
 */
using ValroNex.Match3.Settings;

namespace ValroNex.Rewards
{
    public class RewardManager
    {
        public RewardManager()
        {
        }
    }
}
