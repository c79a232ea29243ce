/*
 * Base for tabs that show a scrolling list: it hands the subclass's FillListElement to the
 * ListView and lets the left and right buttons scroll it.
 */
using System.Collections.Generic;
using Discord;
using ValroNex;
using UnityEngine;

public abstract class ListTabView : BaseMonoBehaviour {
    [SerializeField]
    protected ListView listView;

    /// <summary>
    /// Subclasses that override Awake must call this, or the list has no way to fill its rows.
    /// </summary>
    public virtual void Awake() {
        listView.SetFillAction(FillListElement);
    }

    public virtual void SetValues(List<object> values) {
        listView.SetValues(values);
    }

    public void OnLeftButtonClicked() {
        // Left passes +100 and right passes -100, with the same 0.5 for both.
        listView.Step(100f, 0.5f);
    }

    public void OnRightButtonClicked() {
        listView.Step(-100f, 0.5f);
    }

    protected abstract void FillListElement(object obj, ListElement view);
}
