/*
 * Fills a reward display with one IconBlock slot per resource key, in key order, or shows the
 * diamond count when there are no keys. A Toolbox reward is first reduced to Toolbox alone through
 * ChangeResources. In a farm-goal block, Toolbox appears in the special wish icon instead of a box
 * slot. GetRewardIcon returns a slot's box transform by index.
 */
using Discord;
using ValroNex;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using wishRes = ValroNex.Wishes.Resource;
using ValroNex.Wishes.Rewards;

public class RewardBlock : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by Core.BuildUp on the first SetRewards, since this class does no injection in
    /// Awake.
    /// </summary>
    [Dependency]
    private ResourceIcons icons;
    
    [System.Serializable]
    public struct IconBlock
    {
        public GameObject boxIcon;
        public GameObject fillingIcon;
        public GameObject centerObj;
    }
    
    [SerializeField]
    private bool isFarmGoal; 
    [SerializeField]
    private List<IconBlock> iconBlockList;
    [SerializeField]
    private Image specialWishIcon;

    [SerializeField]
    private Image diamondsIcon;
    [SerializeField]
    private Text diamondsCount;

    public void SetRewards( Reward rewards ) 
    {
        if( icons == null ) 
        {
            Core.BuildUp(this);
        }

        // Changes the Reward object that was passed in, so the caller's instance is affected too.
        if( rewards.Keys.Contains( wishRes.Toolbox ) )
        {
            var newKeys = new List<wishRes>();
            newKeys.Add(wishRes.Toolbox);
            rewards.ChangeResources(newKeys);
        }

        int iconsCount = rewards.Keys.Count;
        // Key i goes to slot i, so iconBlockList needs at least as many entries as there are keys;
        // slots past the key count are left as they were.
        for (int i = 0; i < iconsCount; i++)
        {
            ResourceIcons.Item iconData = icons.GetItem(rewards.Keys[i]);

            var iconGo = iconBlockList[i].boxIcon;
            var iconGoFilling = iconBlockList[i].fillingIcon;
            var centerObj = iconBlockList[i].centerObj;

            // Hidden first and shown again only in the ordinary branch, so a special Toolbox
            // leaves the box slot hidden.
            iconGo.SetActive( false );

			if (specialWishIcon != null)
			{
				specialWishIcon.gameObject.SetActive(false);
			}

            // With the keys reduced to Toolbox, this branch handles the only key.
            if (isFarmGoal && iconData.resource == wishRes.Toolbox)
            {
                    specialWishIcon.gameObject.SetActive(true);
                    specialWishIcon.sprite = iconData.wishIcon;
            }
            else
            {
                iconGo.SetActive(true);
                iconGo.GetComponent<Image>().sprite = iconData.boxIcon;
                iconGo.transform.localPosition = iconData.boxOffset;
                iconGo.GetComponent<Image>().SetNativeSize();

                iconGoFilling.GetComponent<Image>().sprite = iconData.fillingIcon;
                iconGoFilling.transform.localPosition = iconData.fillingOffset;
                iconGoFilling.GetComponent<Image>().SetNativeSize();
            }

            if (centerObj != null)
            {
                if (iconData.resource == wishRes.Comb ||
                    iconData.resource == wishRes.Maracas || 
                    iconData.resource == wishRes.Ball)
                {
                    // Moving it to the first sibling makes it draw behind its siblings, but only
                    // for Comb, Maracas and Ball.
                    centerObj.transform.SetAsFirstSibling();
                }
            }
            
        }

        // Diamonds appear only when there are no keys and both references are set; nothing here
        // hides them again.
        if (iconsCount == 0 && diamondsIcon != null && diamondsCount != null)
        {
            diamondsIcon.gameObject.SetActive(true);
            diamondsCount.gameObject.SetActive(true);
            diamondsCount.text = rewards.Diamonds.ToString();
        }
    }

    internal Transform GetRewardIcon(int index)
    {
        // Returns null for an index outside the list instead of throwing.
        if (index >= 0 && index < iconBlockList.Count)
        {
            return  iconBlockList[index].boxIcon.transform;
        }

        return null;
    }
}
