/*
 * Window for picking several friends to ask for help. SetListValues loads the rows, and each row
 * is filled with avatar, name, level and an unchecked toggle. Select All checks every toggle. OK
 * collects the Ids of checked rows, raises FriendsSelected with them and closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Discord;
using ValroNex.UI;
using System;

public class HelpRequestFriendList : WindowBehaviour
{
    [SerializeField]
    private ListView listView;
    [SerializeField]
    private Image resourceImage;

    public event Action<List<string>> FriendsSelected = (List<string> a) => { };


    protected override void Awake()
    {
        base.Awake();
        // Registers the row filler that the list view uses for its values.
        listView.SetFillAction(FillListElement);
    }

    public void SetResourceSprite(Sprite sprite)
    {
        resourceImage.sprite = sprite;
    }

    public void SetListValues(List<object> values)
    {
        listView.SetValues(values);
    }

    private void FillListElement(object obj, ListElement view)
    {
        if(!(obj is Info))
        {
            Log.Warning("Cannot cast {0} to {1}.Ignoring element", obj.GetType(), typeof(Info));
            return;
        }
        var info = obj as Info;
        var toggle = view.GetElement<Toggle>("toggle");
        // Each fill resets the toggle, so a freshly filled row starts unselected.
        toggle.isOn = false;
        view.GetElement<Image>("avatar").sprite = info.Avatar;
        view.GetElement<Text>("name").text = info.Name;
        view.GetElement<Text>("level").text = info.Level.ToString();
    }

    public void OnOKClicked()
    {
        var selectedObjectsIds = GetSelectedFriends();
        Log.Info("Friends selected:{0}", selectedObjectsIds);
        // Listeners receive the Id list before the window closes; it may be empty.
        FriendsSelected(selectedObjectsIds);
        Close();
    }

    private List<string> GetSelectedFriends()
    {
        var result = new List<string>();
        // Views[i] is paired with Values[i]. When no toggle is on, or there are no values, an
        // empty list is returned.
        for(int i = 0, count = listView.Values.Count;i != count;++i)
        {
            var element = listView.Views[i];
            var toggle = element.GetElement<Toggle>("toggle");

            if(toggle.isOn)
            {
                result.Add((listView.Values[i] as Info).Id);
            }
        }
        return result;
    }

    public void OnSelectAllClicked()
    {
        // Only the toggles change here; the Ids are read later, when OK is clicked.
        for (int i = 0, count = listView.Values.Count; i != count; ++i)
        {
            var element = listView.Views[i];
            var toggle = element.GetElement<Toggle>("toggle");
            toggle.isOn = true;
        }
    }

    public void OnCloseButtonClicked()
    {
        Close();
    }

    public class Info
    {
        public string Id;
        public Sprite Avatar;
        public string Name;
        public int Level;
    }
}
