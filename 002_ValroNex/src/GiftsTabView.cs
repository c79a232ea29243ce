/*
 * Shows a list of received gifts, one row per Info, and turns a click on a row into one of three
 * events. A gift whose GiftId is "heart" raises HeartAccepted at once. Any other gift opens one
 * shared alert, and its confirm or decline callback raises GiftAccepted or GiftDeclined. The alert
 * is created once in Awake and reused for every row.
 */
using System;
using Discord;
using UnityEngine;
using UnityEngine.UI;

public class GiftsTabView : ListTabView {
    public class Info {
        public Sprite Sprite;
        public string SenderName;
        public string SenderId;
        public string GiftId;
    }

    [SerializeField]
    private GameObject alertPrefab;

    private AlertView alert;

    public event Action<Info> GiftAccepted = delegate { };

    public event Action<Info> GiftDeclined = delegate { };

    public event Action<Info> HeartAccepted = delegate { };

    public override void Awake() {
        base.Awake();

        var canvas = FindObjectOfType<Canvas>();
        var alertObj = Instantiate(alertPrefab, (string)null);
        // Passing false keeps the prefab's local layout, so the alert is placed relative to the
        // canvas rather than at its world position.
        alertObj.transform.SetParent(canvas.transform, false);
        alertObj.SetActive(false);
        alert = alertObj.GetComponent<AlertView>();
    }

    /// <summary>
    /// Rows that are not Info are logged and left unfilled, so they keep whatever the view showed
    /// before.
    /// </summary>
    protected override void FillListElement(object obj, ListElement view) {
        if (!(obj is Info)) {
            Log.Warning("Cannot cast {0} to {1}, ignoring element.", obj.GetType(), typeof(Info));
            return;
        }

        var info = obj as Info;
        // Views can be filled again, so old listeners are cleared first; otherwise one click would
        // also fire for gifts the row showed earlier.
        view.GetElement<Button>("gift").onClick.RemoveAllListeners();
        view.GetElement<Button>("gift").onClick.AddListener(() => { OnGiftClicked(info); });
        view.GetElement<Image>("gift").sprite = info.Sprite;
        view.GetElement<Text>("sender").text = info.SenderName;
    }

    private void OnGiftClicked(Info info) {
        // A null GiftId throws here.
        if (info.GiftId.Equals("heart")) {
            OnHeartClicked(info);
        } else {
            // Init is called on every click, so the callbacks always refer to the gift that was
            // clicked last.
            alert.Init("Принять подарок?", () => { AcceptGift(info); }, () => { DeclineGift(info); });
            alert.Show();
        }
    }

    private void AcceptGift(Info info) {
        Log.Info("Accepted {0} from {1}!", info.GiftId, info.SenderId);
        GiftAccepted(info);
    }

    private void DeclineGift(Info info) {
        Log.Info("Declined {0} from {1}!", info.GiftId, info.SenderId);
        GiftDeclined(info);
    }

    private void OnHeartClicked(Info info) {
        Log.Info("Clicked {0} from {1}!", info.GiftId, info.SenderId);
        HeartAccepted(info);
    }
}
