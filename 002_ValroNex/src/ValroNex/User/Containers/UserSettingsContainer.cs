/*
 * Inspector asset holding a new player's starting values. UserController.CreateDefaultState copies
 * name, avatar, diamonds, farm number and experience from it, and its migration step copies the
 * farm number and experience again. SocialController uses FBLogginReward as the diamond count for
 * the one-time login reward. The asset only exposes read-only getters.
 */
using Discord;
using UnityEngine;

namespace ValroNex.User.Containers
{

    [CreateAssetMenu(fileName = "UserSettingsContainer", menuName = "ValroNex/User/UserSettingsContainer",
        order = 1)]
    [InjectableAsset("UserSettingsContainer")]
    public class UserSettingsContainer : BaseScriptableObject
    {
        [Header("User settings:")] [SerializeField]
        private int coins;

        [SerializeField] private int diamonds;

        [SerializeField] private string userName;

        [SerializeField] private string avatar;

        [SerializeField]
        private int currentNumberFarm;

        [SerializeField]
        private int currentCountExperience = 0;

        [SerializeField]
        private int fBLogginReward;

        public int Coins => coins;

        public int Diamonds => diamonds;

        public string Name => userName;

        public string Avatar => avatar;

        public int numberFarm => currentNumberFarm;

        public int countExperience => currentCountExperience;

        public int FBLogginReward => fBLogginReward;
    }
}
