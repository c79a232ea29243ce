/*
 * Button that opens the photography panel when clicked.
 */
using Discord;
using UnityDI;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
    public class PhotoButton : BaseMonoBehaviour
    {
        [GetComponent(ComponentLocation.Self)]
        protected Button button;

        [Dependency]
        protected Reference<PhotographyPanel> photographyPanel;
        
        public void Awake()
        {
            BuildUp();
            // Runtime listeners are cleared first, so this handler is added once and is the only
            // runtime listener.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowPhotographyPanel);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowPhotographyPanel()
        {
            // The panel is read through Reference.Value at click time rather than in Awake.
            photographyPanel.Value.Show();
        }
    }
}
