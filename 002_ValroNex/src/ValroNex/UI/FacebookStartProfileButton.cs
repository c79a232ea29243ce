/*
 * Profile button variant whose waiting and no-internet dialogs open as new dialogs with a
 * transparent blackout, instead of in the current dialog.
 */
using Discord;

namespace ValroNex.UI
{
    class FacebookStartProfileButton : FacebookProfileButton
    {
        protected override Window ShowWaitingWindow()
        {
            return uiManager.ShowDialogWindow("WaitingWindow", WindowOptions.TransparentBlackout, TargetDialog.NEW);
        }

        protected override void ShowNoInternetWindow()
        {
            uiManager.ShowDialogWindow("NoInternetWindow", WindowOptions.TransparentBlackout, TargetDialog.NEW);
        }
    }
}
