/*
 * Global manager for dialog windows, kept as a stack. Show loads a prefab from the Dialogs
 * resource folder, instantiates it under the UI canvas, wraps it in a DialogWindow and appends it.
 * With TargetDialog.CURRENT, the previous top window is deactivated while the new one is open and
 * reactivated when it closes. SwitchOrientation rebuilds each window from its prefab but keeps the
 * same DialogWindow, so callbacks registered on it survive. onAllDialogsClosed fires when a close
 * leaves no live windows.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.AssetBundles;
using UnityEngine;

namespace ValroNex.UI
{
    [InjectableObject(InjectableScope.Global)]
    public class DialogBasedWindowManager
    {
        public const string DialogsPath = "Dialogs/";

        /// <summary>
        /// Both events start with empty handlers, so they are raised without null checks.
        /// </summary>
        public event Action onDialogShawingStarted = delegate { };
        public event Action onAllDialogsClosed = delegate { };

        private readonly List<DialogWindow> windows = new List<DialogWindow>();

        public bool HasActiveDialogs
        {
            get
            {
                // Drops entries whose behaviour was destroyed, since Unity reports destroyed
                // objects as null; windows destroyed without closing therefore stop counting.
                windows.RemoveAll(x => x.Behaviour == null);
                return windows.Count > 0;
            }
        }

        /// <summary>
        /// onShown runs from finally, so it is called even when the prefab is missing and null is
        /// returned, or when creation throws.
        /// </summary>
        public Window Show(string name, WindowOptions options, TargetDialog targetDialog, Action onShown)
        {
            try
            {
                var prefab = AssetBundleManager.Instance.ResourceLoad<GameObject>(DialogsPath + name);
                // A prefab without a WindowBehaviour is treated as missing.
                if (prefab == null || prefab.GetComponent<WindowBehaviour>() == null)
                {
                    Log.Error("Dialog window {0} not found", name);
                    return null;
                }

                onDialogShawingStarted();
                var previous = windows.Count > 0 ? windows[windows.Count - 1] : null;
                if (targetDialog == TargetDialog.CURRENT && previous != null)
                    previous.Behaviour.gameObject.SetActive(false);

                var window = new DialogWindow(name, options ?? WindowOptions.Default, Create(prefab, name));
                windows.Add(window);
                // Each window captures its own previous window, so each close restores only the
                // window that this Show hid.
                window.onClose += () => OnWindowClosed(window, targetDialog == TargetDialog.CURRENT ? previous : null);
                // The data goes to Initialize before Show, so the window is filled in before it
                // appears.
                window.Behaviour.Initialize(window.Options.Data);
                window.Show();
                return window;
            }
            finally
            {
                if (onShown != null)
                    onShown();
            }
        }

        public void SwitchOrientation(ScreenOrientation orientation)
        {
            foreach (var window in windows)
            {
                var prefab = AssetBundleManager.Instance.ResourceLoad<GameObject>(DialogsPath + window.Name);
                var old = window.Behaviour;
                var replacement = Create(prefab, window.Name);
                replacement.Initialize(window.Options.Data);
                // The replacement gets the same data and is passed the old object. It keeps the
                // old active state, so a window hidden by a CURRENT dialog stays hidden.
                replacement.BuildFrom(old.gameObject);
                replacement.gameObject.SetActive(old.gameObject.activeSelf);
                window.Replace(replacement);
                // Replace runs before Destroy, so any close the old behaviour reports afterwards
                // is not forwarded and the window stays listed.
                UnityEngine.Object.Destroy(old.gameObject);
            }
        }

        private static WindowBehaviour Create(GameObject prefab, string name)
        {
            // Without a UiCanvas in the scene, the window is created with no parent.
            var canvas = UnityEngine.Object.FindObjectOfType<UiCanvas>();
            var obj = BaseMonoBehaviour.InstantiateGameObject(prefab, canvas != null ? canvas.transform : null, name);
            return obj.GetComponent<WindowBehaviour>();
        }

        private void OnWindowClosed(DialogWindow window, DialogWindow previous)
        {
            windows.Remove(window);
            // The hidden window is reactivated only if it is still in the list.
            if (previous != null && windows.Contains(previous))
                previous.Behaviour.gameObject.SetActive(true);
            if (!HasActiveDialogs)
                onAllDialogsClosed();
        }

        /// <summary>
        /// Window wrapper whose events stay the same across Replace: callers subscribe here, and
        /// each wrapped behaviour's events are relayed to them.
        /// </summary>
        private class DialogWindow : Window
        {
            public readonly string Name;
            public readonly WindowOptions Options;

            public event Action onShow = delegate { };
            public event Action onHide = delegate { };
            public event Action onClose = delegate { };
            public event Action onSubmit = delegate { };
            public event Action onCancel = delegate { };

            public DialogWindow(string name, WindowOptions options, WindowBehaviour behaviour)
            {
                Name = name;
                Options = options;
                Replace(behaviour);
            }

            public WindowBehaviour Behaviour { get; private set; }

            public bool Active { get { return Behaviour != null && State == WindowState.SHOWING; } }

            /// <summary>
            /// A destroyed or missing behaviour reads as CLOSED.
            /// </summary>
            public WindowState State { get { return Behaviour != null ? Behaviour.State : WindowState.CLOSED; } }

            public T GetBehaviour<T>() where T : WindowBehaviour
            {
                return Behaviour as T;
            }

            public void Replace(WindowBehaviour behaviour)
            {
                Behaviour = behaviour;
                behaviour.onShow += () => onShow();
                behaviour.onHide += () => onHide();
                // onClose is relayed only from the behaviour currently wrapped, so a replaced
                // behaviour cannot close this window.
                behaviour.onClose += () => { if (Behaviour == behaviour) onClose(); };
                behaviour.onSubmit += () => onSubmit();
                behaviour.onCancel += () => onCancel();
            }

            public void Show() { Behaviour.Show(); }
            public void Hide() { Behaviour.Hide(); }
            public void Close() { Behaviour.Close(); }

            public Window SetOnShowCallback(Action callback) { onShow += callback; return this; }
            public Window SetOnHideCallback(Action callback) { onHide += callback; return this; }
            public Window SetOnCloseCallback(Action callback) { onClose += callback; return this; }
            public Window SetOnSubmitCallback(Action callback) { onSubmit += callback; return this; }
            public Window SetOnCancelCallback(Action callback) { onCancel += callback; return this; }
        }
    }
}
