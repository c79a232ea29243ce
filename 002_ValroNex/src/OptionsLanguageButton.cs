/*
 * Language option button that raises Clicked with its serialized language whenever the Button on
 * the same object is pressed.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using ValroNex;

public class OptionsLanguageButton : BaseMonoBehaviour {

    public event Action<SystemLanguage> Clicked = delegate { };

    [SerializeField] private SystemLanguage language;

#pragma warning disable 0649
    [GetComponent(ComponentLocation.Self)]
    protected Button button;
#pragma warning restore 0649

    /// <summary>
    /// BuildUp fills button from this object; clearing its listeners first leaves the forwarding
    /// lambda as the sole listener at that point.
    /// </summary>
    private void Awake() {
        BuildUp();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { Clicked(language); });
    }
}
