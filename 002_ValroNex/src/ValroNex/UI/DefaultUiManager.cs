/*
 * Global UI manager that forwards panel registration and lookup to PanelManager and dialog display
 * to the dialog window manager. It polls the screen orientation on every core update, reduces it
 * to portrait or landscape, and on a change tells panels and dialogs to switch. A showingDialog
 * flag blocks new dialog or system-window requests from the moment the dialog manager reports a
 * dialog starting until the close delegate passed to Show runs. It also places pooled popup texts
 * on the main canvas and creates standalone windows from loaded prefabs.
 */
using Discord;
using ValroNex;
using ValroNex.AssetBundles;
using ValroNex.Farm.Camera;
using ValroNex.GameObjectPooling;
using ValroNex.SceneLoading;
using ValroNex.Tutorial;
using System;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    [InjectableObject(InjectableScope.Global, typeof(UiManager))]
    public class DefaultUiManager : UiManager, IDependent
    {
        [Dependency] protected Core core;
        [Dependency] protected PanelManager panelManager;
        [Dependency] protected DialogBasedWindowManager dialogManager;

        [Dependency] protected Reference<CameraController> cameraController;
        [Dependency] protected Reference<FarmTutorialPanel> tutorialPanel;

        [Dependency] protected GameObjectPool objectPool;

        /// <summary>
        /// This event has no default handler. Raising it stays safe because OnInjected subscribes
        /// SwitchUiOrientation first.
        /// </summary>
        public event Action<ScreenOrientation> onOrientaionChanged;
        public event Action onDialogShowingStarted = () => { };
        public event Action onAllDialogsClosed = () => { };

        private ScreenOrientation uiOrientation;
        private Canvas mainCanvas;
        private Camera mainCamera;

        /// <summary>
        /// Set by the dialog manager's showing-started event. Each Show call passes a delegate that
        /// clears it again.
        /// </summary>
        private bool showingDialog;

        public bool HasActiveDialogs { get { return dialogManager.HasActiveDialogs; } }
        public bool IsShowingTutorial { get { return tutorialPanel.Value.IsShowing; } }

        /// <summary>
        /// The forwarding lambdas re-raise this manager's own events, so outside code can subscribe
        /// here without knowing the dialog manager.
        /// </summary>
        public void OnInjected()
        {
            core.onUpdate += CheckScreenOrientation;

            onOrientaionChanged += SwitchUiOrientation;

            dialogManager.onAllDialogsClosed += () => onAllDialogsClosed();
            dialogManager.onDialogShawingStarted += () => { this.showingDialog = true; onDialogShowingStarted(); };
        }

        /// <summary>
        /// Returns null, without showing anything, while another dialog is still marked as showing.
        /// </summary>
        public Window ShowDialogWindow(string name, WindowOptions windowOptions = null, TargetDialog targetDialog = TargetDialog.NEW)
        {
            if (showingDialog)
                return null;

            return dialogManager.Show(name, windowOptions, targetDialog, delegate { showingDialog = false; });
        }

        public void RegisterPanel(string panelName, PanelBehaviour panelBehaviour)
        {
            panelManager.RegisterPanel(panelName, panelBehaviour);
        }
        
        public PanelBehaviour GetPanel(string panelName)
        {
            return panelManager.GetPanel(panelName);
        }

        private void CheckScreenOrientation()
        {
            // Screen.orientation is read on every update, and the event fires only when the
            // simplified value differs from the stored one.
            ScreenOrientation newUiOrientation = SimplifyOrientation(Screen.orientation);
            if (newUiOrientation != uiOrientation)
            {
                uiOrientation = newUiOrientation;

                onOrientaionChanged(newUiOrientation);
            }
        }

        /// <summary>
        /// Both landscape values map to LandscapeRight, and every other value maps to Portrait. For
        /// example, LandscapeLeft becomes LandscapeRight and PortraitUpsideDown becomes Portrait.
        /// </summary>
        private ScreenOrientation SimplifyOrientation(ScreenOrientation uiOrientation)
        {
            switch (uiOrientation)
            {
                case ScreenOrientation.LandscapeRight:
                    return ScreenOrientation.LandscapeRight;
                case ScreenOrientation.LandscapeLeft:
                    return ScreenOrientation.LandscapeRight;
                case ScreenOrientation.Portrait:
                    return ScreenOrientation.Portrait;
                case ScreenOrientation.PortraitUpsideDown:
                    return ScreenOrientation.Portrait;
                default:
                    return ScreenOrientation.Portrait;
            }
        }

        private void Test_SwitchScreenOrientation(ScreenOrientation newOrientation)
        {
            // Polling is unsubscribed first, so the next update's real orientation does not
            // overwrite the forced one.
            core.onUpdate -= CheckScreenOrientation;

            ScreenOrientation newUiOrientation = SimplifyOrientation(newOrientation);
            if (newUiOrientation != uiOrientation)
            {
                uiOrientation = newUiOrientation;
                onOrientaionChanged(newUiOrientation);
            }
            else
            {
                // Reached when the simplified value already matches, for example when switching
                // from LandscapeLeft to LandscapeRight.
                Log.Warning("Can't change screenOrientation from {0} to {1}", uiOrientation, newOrientation);
            }
        }

        private void SwitchUiOrientation(ScreenOrientation orientation)
        {
            // Panels are switched before dialogs.
            panelManager.SwitchOrientation(orientation);
            dialogManager.SwitchOrientation(orientation);
        }

        #region popup text

        public void ShowTextPopup(PopupText.PopupData data)
        {
            // The canvas and camera are looked up on the first call only, by the MainCanvas tag
            // and from the camera controller.
            if (mainCanvas == null)
            {
                mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<Canvas>();
            }
            if (mainCamera == null)
            {
                mainCamera = cameraController.Value.GetComponent<Camera>();
            }

            var textObject = objectPool.Get<PopupText>("popup_text");

            // This overwrites data.position with the point in the canvas's local space before data
            // reaches Show. The popup is then parented without keeping its world position, so that
            // local point applies.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas.GetComponent<RectTransform>(), data.position, mainCamera, out data.position);
            textObject.transform.SetParent(mainCanvas.transform, false);

            textObject.Show(data);
        }

        #endregion

        /// <summary>
        /// Static, so it works without injection. It looks the prefab up by name and returns null
        /// with a warning if the prefab is missing or has no StandaloneWindow. Otherwise it creates
        /// the window under the UiCanvas at unit scale and calls Init before Show.
        /// </summary>
        public static StandaloneWindow ShowStandaloneWindow(string name)
        {
            var uiCanvas = UnityEngine.Object.FindObjectOfType<UiCanvas>();
            if (uiCanvas == null)
            {
                Log.Warning("");
            }

            var prefab = AssetBundleManager.Instance.ResourceLoad<GameObject>(name);
            if (prefab == null)
            {
                Log.Warning("Standalone window with key {0} not found!", name);
                return null;
            }

            if (prefab.GetComponent<StandaloneWindow>() == null)
            {
                Log.Warning("Prefab by path {0} has no component!", name);
                return null;
            }

            var obj = UnityEngine.Object.Instantiate(prefab, uiCanvas.transform);
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<StandaloneWindow>().Init();
            obj.GetComponent<StandaloneWindow>().Show();

            return obj.GetComponent<StandaloneWindow>();
        }

        /// <summary>
        /// Same gating as ShowDialogWindow, with the window name fixed to SystemWindow.
        /// </summary>
        public Window ShowSystemWindow(WindowOptions windowOptions, TargetDialog targetDialog = TargetDialog.NEW)
        {
            if (showingDialog)
                return null;

            return dialogManager.Show("SystemWindow", windowOptions, targetDialog, delegate { showingDialog = false; });
        }

        public void CloseWindowIfNotNull(Window window)
        {
            if (null != window)
            {
                window.Close();
            }
        }


        public void ShowExitWindow()
        {

            // The open-dialog guard applies only when no tutorial is showing. During the tutorial,
            // the exit window opens even if other dialogs are up.
            if (!IsShowingTutorial)
            {
                if (showingDialog || HasActiveDialogs)
                {
                    return;
                }
            }

            WindowOptions options = new WindowOptions()
            {
                Data = new SystemWindow.Data()
                {
                    type = "confirm_exit_game"
                }
            };

            // exitWindow is declared before the chained call so the callbacks can capture it. They
            // run only after the assignment has finished.
            Window exitWindow = null;
            exitWindow = dialogManager.Show("ExitGameWindow", options, TargetDialog.NEW, delegate { showingDialog = false; })
                .SetOnSubmitCallback(() =>
                {
                    Application.Quit();
                })
                .SetOnSubmitCallback(() =>
                {
                    exitWindow.Close();
                })
                .SetOnCancelCallback(() =>
                {
                    exitWindow.Close();
                });
        }
    }
}
