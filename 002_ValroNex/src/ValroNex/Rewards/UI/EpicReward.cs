/*
 * Shows a booster reward window: Initialize keeps the passed Data in Reward and fills the icon and
 * count text from its item.
 */
using ValroNex.Match3.Boosters.Settings;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    /// <summary>Window announcing a big reward: a booster won on a level.</summary>
    public class EpicReward : WindowBehaviour
    {
        public enum RewardType
        {
            Booster
        }

        public class Data
        {
            public RewardType RewardType;
            public BoosterRewardSequence.Item RewardItem;
        }

        [Dependency] protected BoosterGraphicSettings boosterGraphics;

        [SerializeField] private Image icon;
        [SerializeField] private Text countText;

        public Data Reward { get; private set; }

        public override void Initialize(object data)
        {
            // BuildUp runs on each Initialize, before boosterGraphics is read below.
            BuildUp();
            Reward = (Data)data;
            // A null item leaves the icon and count as they were; either UI field may also be
            // missing and is then skipped.
            if (Reward.RewardItem == null)
            {
                return;
            }
            if (icon != null)
            {
                icon.sprite = boosterGraphics.GetBoosterSprite(Reward.RewardItem.BoosterType);
            }
            if (countText != null)
            {
                countText.text = Reward.RewardItem.Number.ToString();
            }
        }
    }
}
