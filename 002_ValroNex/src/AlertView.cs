/*
 * Shows a modal prompt with a text and submit and decline buttons. Init sets the text and both
 * callbacks, and Show activates the object. Either button runs its callback and then deactivates
 * the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlertView : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private Button submitButton;
    [SerializeField]
    private Button declineButton;

    private event Action SubmitClicked = () => { };
    private event Action DeclineClicked = () => { };

    private void Awake()
    {
        submitButton.onClick.RemoveAllListeners();
        declineButton.onClick.RemoveAllListeners();

        // These lambdas read the event fields when a button is clicked, so the handlers set by a
        // later Init are the ones that run, replacing any earlier ones.
        submitButton.onClick.AddListener(() => { SubmitClicked(); gameObject.SetActive(false); });
        declineButton.onClick.AddListener(() => { DeclineClicked(); gameObject.SetActive(false); });
    }

    public void Init(string text, Action OnSubmit, Action OnDecline)
    {
        this.text.text = text;
        SubmitClicked = OnSubmit;
        DeclineClicked = OnDecline;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
