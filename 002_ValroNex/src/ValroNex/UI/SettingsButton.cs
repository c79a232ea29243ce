/*
 * Opens the Options dialog through ShowSettings; Awake only runs BuildUp, so the injected UI
 * manager is ready.
 */
using UnityDI;

namespace ValroNex.UI
{
    public class SettingsButton : BaseMonoBehaviour
    {
        [Dependency]
        protected UiManager uiManager;

        public void Awake()
        {
            BuildUp();
        }
        
        public void ShowSettings()
        {
            uiManager.ShowDialogWindow("Options", WindowOptions.Default, TargetDialog.CURRENT);
        }
    }
}
