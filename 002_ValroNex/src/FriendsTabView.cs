/*
 * Friends tab whose rows show avatar, level and name; clicking a row's avatar raises FriendClicked
 * with that row's Info.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Discord;

public class FriendsTabView : ListTabView
{
    public event Action<Info> FriendClicked = (Info a) => { };

    protected override void FillListElement(object obj, ListElement view)
    {
        // Elements that are not Info are logged as a warning and left unfilled.
        if (!(obj is Info))
        {
            Log.Warning("Cannot cast {0} to {1} while filling list. Ignoring element", obj.GetType(), typeof(Info));
            return;
        }
        var info = obj as Info;

        view.GetElement<Image>("avatar").sprite = info.AvatarSprite;
        // Clearing first keeps a single click handler on a row that is filled more than once.
        view.GetElement<Button>("avatar").onClick.RemoveAllListeners();
        view.GetElement<Button>("avatar").onClick.AddListener(() => OnFriendClicked(info));

        view.GetElement<Text>("level").text = info.Level.ToString();
        view.GetElement<Text>("name").text = info.Name;
    }

    private void OnFriendClicked(Info info)
    {
        Log.Info("Friend clicked {0}!", info.Id);
        FriendClicked(info);
    }

    public class Info
    {
        public string Id;
        public Sprite AvatarSprite;
        public string Name;
        public int Level;
    }
}
