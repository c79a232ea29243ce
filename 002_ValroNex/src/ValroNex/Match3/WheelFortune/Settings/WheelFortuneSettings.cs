/*
 * Core-scope wheel settings: a cooldown that the controller turns into a timer of that many
 * seconds, a table of spin prices indexed by spins bought during the current cooldown, and a
 * diamonds value.
 */
namespace ValroNex.Match3.WheelFortune.Settings
{
	using UnityEngine;
	using Discord;

	[CreateAssetMenu(fileName = "WheelFortuneSettings", menuName = "ValroNex/Match3/WheelFortuneSettings", order = 1)]
	[InjectableAsset(InjectableScope.Core, "GameDesign/WheelFortuneSettings",AssetBundle = "match3/base")]
    public class WheelFortuneSettings : BaseScriptableObject
    {
        [SerializeField]
        private int cooldown;

        /// <summary>
        /// The controller uses the last step for any count past the end of the table.
        /// </summary>
        [SerializeField]
        private int[] steps;

        [SerializeField]
        private int diamonds;

        public int Cooldown
        {
            get
            {
                return cooldown;
            }
        }

        public int[] Steps
        {
            get
            {
                return steps;
            }
        }

        public int Diamonds
        {
            get
            {
                return diamonds;
            }
        }
    }
}
