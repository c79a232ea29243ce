using System;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.UI;

namespace ValroNex.AssetBundles
{
    /// <summary>
    /// A window shown without the window manager (before Core exists) when content can't be loaded: the button retries.
    /// </summary>
    public class NoInternetStandaloneWindow : MonoBehaviour, StandaloneWindow
    {
        public event Action OnSubmitClicked = delegate { };

        [SerializeField]
        private Button submitButton;

        public void Init()
        {
            submitButton.onClick.AddListener(() =>
            {
                Hide();
                OnSubmitClicked();
            });
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Destroy(gameObject);
        }
    }
}
