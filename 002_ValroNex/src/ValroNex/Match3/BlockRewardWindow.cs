/*
 * Reward window that shows a count as "+N" and can copy its count text and both icon sprites from
 * another BlockRewardWindow.
 */
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3
{
    public class BlockRewardWindow : WindowBehaviour
    {
        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "IconOrderKeeper")]
        private Image iconOrderKeeper;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "IconReward")]
        private Image iconReward;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "CountReward")]
        private Text countReward;

        private void Awake()
        {
            // Called in Awake, before Initialize or BuildFrom use the child references.
            BuildUp();
        }

        public override void Initialize(object data)
        {
            // data must be a boxed int or the cast throws; e.g. 5 shows "+5".
            var rewardCount = (int)data;

            countReward.text = "+" + rewardCount;
        }

        public override void BuildFrom(GameObject other)
        {
            // The base copy runs first, then the text and sprites are taken from the source's own
            // fields.
            base.BuildFrom(other);
            
            var source = other.GetComponent<BlockRewardWindow>();

            countReward.text = source.countReward.text;
            iconOrderKeeper.sprite = source.iconOrderKeeper.sprite;
            iconReward.sprite = source.iconReward.sprite;
        }
    }
}
