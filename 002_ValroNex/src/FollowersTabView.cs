/*
 * Lists followers and proposed followers. SetValues sorts the incoming list and hands it to the
 * base list view, which fills each row through FillListElement. A row's follow button raises
 * FollowClicked with that row's Info.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.AssetBundles;

public class FollowersTabView : ListTabView
{
    public event Action<Info> FollowClicked = (Info _) => { };

    private static void SortList(List<object> list)
    {
        // Non-followers come before followers, and within each group higher levels come first: two
        // followers at levels 3 and 7 end up as 7, then 3. Every element is cast to Info.
        list.Sort((object x, object y) =>
        {
            var objX = x as Info;
            var objY = y as Info;
            if (objX.IsFollower == objY.IsFollower)
            {
                return -objX.FollowerLevel.CompareTo(objY.FollowerLevel);
            }
            return objX.IsFollower ? 1 : -1;
        }
            );
    }

    public override void SetValues(List<object> values)
    {
        // Sorts the caller's list in place before the base call.
        SortList(values);
        base.SetValues(values);
    }
    protected override void FillListElement(object obj, ListElement view)
    {
        var info = obj as Info;
        if(info == null)
        {
            return;
        }

        view.GetElement<Image>("avatar").sprite = info.IsFollower ?
            AssetBundleManager.Instance.ResourceLoad<Sprite>("cheepy") :
            AssetBundleManager.Instance.ResourceLoad<Sprite>("proposed_follower");
        view.GetElement<Text>("name").text = info.FollowerName;
        view.GetElement<Text>("lvl_text").text = info.FollowerLevel.ToString();
        // Old listeners are cleared so that a row filled again raises the event only for its
        // current Info.
        view.GetElement<Button>("follow_btn").onClick.RemoveAllListeners();
        view.GetElement<Button>("follow_btn").onClick.AddListener(() => OnFollowClicked(info));
    }

    private void OnFollowClicked(Info info)
    {
        Log.Info("Follow cicked:{0}", info.FollowerId);
        //Broadcast event
        FollowClicked(info);
    }
    public class Info
    {
        public string FollowerId;
        public Sprite FollowerSprite;
        public int FollowerLevel;
        public string FollowerName;
        public bool IsFollower;
    }
}
