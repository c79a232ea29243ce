/*
 * Central dialog manager contract: orientation and dialog lifecycle events, active-dialog and
 * tutorial state, dialog and system window creation, panel registration and lookup by name, text
 * popups, and closing a window.
 */
using System;

namespace ValroNex.UI
{
    public interface UiManager
    {
        event Action<UnityEngine.ScreenOrientation> onOrientaionChanged;
        event Action onDialogShowingStarted;
        event Action onAllDialogsClosed;

        bool HasActiveDialogs { get; }
        bool IsShowingTutorial { get; }

        /// <summary>
        /// When omitted, windowOptions is null and targetDialog is NEW, matching ShowSystemWindow's
        /// default.
        /// </summary>
        Window ShowDialogWindow(string name, WindowOptions windowOptions = null,
            TargetDialog targetDialog = TargetDialog.NEW);

        Window ShowSystemWindow(WindowOptions windowOptions, TargetDialog targetDialog = TargetDialog.NEW);
        void ShowExitWindow();

        void RegisterPanel(string panelName, PanelBehaviour panelBehaviour);
        PanelBehaviour GetPanel(string panelName);
        void ShowTextPopup(PopupText.PopupData data);
        void CloseWindowIfNotNull(Window window);
    }
}
