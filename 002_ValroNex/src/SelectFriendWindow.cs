/*
 * Single-choice friend picker. Rows show avatar, name, level and a highlight on the selected Id.
 * Clicking a row selects or deselects it. OK raises FriendSelected only when an Id is selected,
 * then closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using Discord;
using ValroNex.UI;
using System;
using System.Collections.Generic;

public class SelectFriendWindow : WindowBehaviour
{
    [SerializeField]
    private ListView listView;

    //Contains last selected id
    private string selectedObjectId;


    public event Action<string> FriendSelected = (string a) => { };
    
    protected override void Awake()
    {
        base.Awake();
        listView.SetFillAction(FillListElement);
    }

    private void FillListElement(object obj, ListElement view)
    {
        if (!(obj is Info))
        {
            Log.Warning("Cannot cast {0} to {1}.Ignoring element", obj.GetType(), typeof(Info));
            return;
        }
        Info info = obj as Info;
        view.GetElement<Image>("avatar").sprite = info.Avatar;
        view.GetElement<Text>("name").text = info.Name;
        view.GetElement<Text>("level").text = info.Level.ToString();
        view.GetElement<Button>("click_area").onClick.RemoveAllListeners();
        view.GetElement<Button>("click_area").onClick.AddListener(() => { OnElemendClicked(info); });
        // The highlight is taken from selectedObjectId at fill time, so it changes only when rows
        // are filled again.
        view.GetElement<Image>("highlight").enabled = (info.Id == selectedObjectId);
    }

    private void OnElemendClicked(Info info)
    {
        // Clicking the selected row clears the selection, and clicking any other row takes it.
        // With "a" selected, clicking "a" gives null and clicking "b" gives "b".
        selectedObjectId = info.Id.Equals(selectedObjectId) ? null : info.Id;
        listView.Invalidate();
    }

    public void SetListValues(List<object> values)
    {
        listView.SetValues(values);
    }

    public void OnOKClicked()
    {
        if(selectedObjectId != null)
        {
            Log.Info("Friend with id {0} selected!", selectedObjectId);
            FriendSelected(selectedObjectId);
        }
        // The window closes whether or not a friend was chosen.
        Close();
    }

    public void OnCloseClicked()
    {
        Close();
    }

    public class Info
    {
        public string Id;
        public string Name;
        public Sprite Avatar;
        public int Level;
    }
}
