/*
 * Draws a Reward on the level start screen, choosing a single or a double RewardBlock by the
 * number of keys the reward holds. GetReward is a virtual hook, so subclasses change what gets
 * drawn while the layout logic stays shared. ShowRewards and BuildFrom both end in
 * DrawMainRewards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityDI;

using ValroNex.Wishes;
using ValroNex.Wishes.Rewards;
using ValroNex.Wishes.Reward;

using System.Collections.Generic;

namespace ValroNex.Match3.UI.StartLevel
{
    public class RewardsSectionBehaviour : BaseMonoBehaviour, RewardsSection {

        [Dependency]
        protected RewardProvider rewardProvider;

        [SerializeField]
        GameObject rewards;

        /// <summary>
        /// These blocks are found by child name, and the same objects are also toggled through name
        /// lookups under rewards.
        /// </summary>
        [GetComponentInChildren(ChildName=("SingleReward"))]
        protected RewardBlock singleReward;
        [GetComponentInChildren(ChildName=("DoubleReward"))]
        protected RewardBlock doubleReward;

        [GetComponentInChildren(ChildName=("TitleRewards"))]
        protected Text titleRewards;

        void Awake () {
            BuildUp ();
        }

        public void ShowRewards(){
            DrawMainRewards ();
        }


        /// <summary>
        /// This is the hook overridden by GoalsSectionBehaviour to return goals instead.
        /// </summary>
        protected virtual Reward GetReward(){
            return rewardProvider.RewardHandler.GetReward();
        }

        void DrawMainRewards(){
            Reward reward = GetReward ();
            List<Resource> resourceRm_toolbox;
            // When Toolbox is among the keys, ChangeResources is called with a one-element list
            // holding only Toolbox.
            if (reward.Keys.Contains (Resource.Toolbox))
            {
                List<Resource> resourceR_toolbox = new List<Resource>();
                resourceR_toolbox.Add(Resource.Toolbox);
                resourceRm_toolbox = resourceR_toolbox;
                reward.ChangeResources(resourceRm_toolbox);
            
            }
            // The count is read after that call, so it reflects any change ChangeResources made to
            // the keys.
            int count = reward.Keys.Count;
            // The main group and title are shown, and the empty group and both blocks are hidden,
            // before the switch turns one block back on.
            titleRewards.gameObject.SetActive (true);
            GetComponentInChildren<Transform> (rewards, "RewardsMain", true).gameObject.SetActive (true);
            GetComponentInChildren<Transform> (rewards, "RewardsEmpty", true).gameObject.SetActive (false);
            GetComponentInChildren<Transform> (rewards, "DoubleReward", true).gameObject.SetActive (false);
            GetComponentInChildren<Transform> (rewards, "SingleReward", true).gameObject.SetActive (false);
            singleReward.gameObject.SetActive(false);
            doubleReward.gameObject.SetActive(false);

            // Zero or one key uses the single block and two keys use the double block; any other
            // count leaves both blocks hidden.
            switch (count) {
            case 0:
                singleReward.gameObject.SetActive(true);
                singleReward.SetRewards (reward);
                break;
            case 1:
                singleReward.gameObject.SetActive(true);
                singleReward.SetRewards (reward);
                break;
            case 2:
                doubleReward.gameObject.SetActive(true);
                doubleReward.SetRewards (reward);
                break;
            }
        }

        /// <summary>
        /// Shows the empty-rewards group in place of the main group and hides the title.
        /// </summary>
        void DrawEmptyRewards(){
            GetComponentInChildren<Transform> (rewards, "RewardsMain", true).gameObject.SetActive (false);
            GetComponentInChildren<Transform> (rewards, "RewardsEmpty", true).gameObject.SetActive (true);
            titleRewards.gameObject.SetActive (false);
        }

        /// <summary>
        /// other is ignored; the section redraws from rewardProvider.
        /// </summary>
        public void BuildFrom(GameObject other){
            ShowRewards ();
        }
	}
}
