/*
 * Polls the daily bonus state every half second for the object's lifetime, starting in Awake once
 * dependencies are injected. Each pass shows or hides every child Graphic, inactive ones included,
 * according to DailyBonusActive. While the bonus is unavailable, it shows the remaining hours and
 * disables the button.
 */
using ValroNex;
using ValroNex.Farm.DailyBonus;
using System.Collections;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusCooldownIcon : BaseMonoBehaviour
{
#pragma warning disable 0649

    [Dependency] private DailyBonusInfo info;
    [GetComponentInChildren(ChildName = "Text", Location = ComponentLocation.Children)] private TextInitializer textInitializer;
    [GetComponent(ComponentLocation.Self)] private Button button;

#pragma warning restore 0649

    private void Awake()
    {
        BuildUp();
        StartCoroutine(UpdateTimer());
    }

    private IEnumerator UpdateTimer()
    {
        while (true)
        {
            foreach (var graphic in GetComponentsInChildren<Graphic>(true))
                graphic.enabled = info.DailyBonusActive;
            if (!info.DailyBonusAvailable)
            {
                // Rounds to the nearest hour, so 2.6 hours shows as 3.
                textInitializer.SetParameters(Mathf.RoundToInt((float)info.LeftHoursToAvailable));
                textInitializer.Fill();
                button.interactable = false;
            }
            else
            {
                button.interactable = true;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
