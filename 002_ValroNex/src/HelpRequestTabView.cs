/*
 * Shows help requests as rows with the sender's name, level, avatar and requested gift. Each row's
 * confirm or decline button logs the sender and raises GiftRequestAccepted or GiftRequestDeclined
 * with that row's Info.
 */
using System;
using Discord;
using UnityEngine;
using UnityEngine.UI;

public class HelpRequestTabView : ListTabView {
    public class Info {
        public string SenderId;
        public string SenderName;
        public int SenderLevel;
        public Sprite SenderAvatar;
        public string GiftId;
        public Sprite GiftSprite;
    }

    public event Action<Info> GiftRequestAccepted = delegate {  };

    public event Action<Info> GiftRequestDeclined = delegate {  };

    protected override void FillListElement(object obj, ListElement view) {
        if (!(obj is Info)) {
            Log.Warning("Cannot cast {0} to {1}, ignoring element.", obj.GetType(), typeof(Info));
            return;
        }

        var info = obj as Info;
        view.GetElement<Text>("sender_name").text = info.SenderName;
        // The level is shown as a plain integer, so 12 becomes "12".
        view.GetElement<Text>("sender_level").text = info.SenderLevel.ToString();
        view.GetElement<Image>("sender_avatar").sprite = info.SenderAvatar;
        view.GetElement<Image>("gift_image").sprite = info.GiftSprite;

        // Both buttons are cleared before new listeners are added, so a reused row does not also
        // fire for an Info it showed earlier.
        view.GetElement<Button>("confirm_btn").onClick.RemoveAllListeners();
        view.GetElement<Button>("confirm_btn").onClick.AddListener(() => { OnGiftRequestAccepted(info); });
        view.GetElement<Button>("decline_btn").onClick.RemoveAllListeners();
        view.GetElement<Button>("decline_btn").onClick.AddListener(() => { OnGiftRequestDeclined(info); });
    }

    private void OnGiftRequestDeclined(Info info) {
        Log.Info("Gift request from {0} declined!", info.SenderId);
        GiftRequestDeclined(info);
    }

    private void OnGiftRequestAccepted(Info info) {
        Log.Info("Gift request from {0} accepted!", info.SenderId);
        GiftRequestAccepted(info);
    }
}
