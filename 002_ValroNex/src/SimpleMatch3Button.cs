/*
 * Match-3 start button: a click asks the saga modificator to start the proceed level and then
 * raises OnClick.
 */
using System;
using ValroNex;
using ValroNex.Saga;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SimpleMatch3Button : BaseMonoBehaviour
{
    [Dependency]
    protected SagaModificator saga;

    [GetComponent(ComponentLocation.Self)]
    protected Button button;

    /// <summary>
    /// The empty default delegate lets OnClick be raised when nothing has subscribed.
    /// </summary>
    public event Action OnClick = delegate { };

    public void Awake()
    {
        BuildUp();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            saga.StartProceedLevel(true);
            OnClick();
        });
    }
}
