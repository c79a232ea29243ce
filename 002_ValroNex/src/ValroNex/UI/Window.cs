/*
 * Handle to a dialog window: an active flag, behaviour access including a typed getter, lifecycle
 * events, show, hide and close, and a WindowState.
 */
namespace ValroNex.UI
{
    using System;

    public interface Window
    {
        bool Active { get; }
        WindowBehaviour Behaviour { get; }
        T GetBehaviour<T>() where T : WindowBehaviour;

        event Action onShow;
        event Action onHide;
        event Action onClose;
        event Action onSubmit;
        event Action onCancel;

        void Show();
        void Hide();
        void Close();

        /// <summary>
        /// Each callback setter returns a Window, allowing chained calls such as
        /// SetOnShowCallback(a).SetOnCloseCallback(b).
        /// </summary>
        Window SetOnShowCallback(Action callback);
        Window SetOnHideCallback(Action callback);
        Window SetOnCloseCallback(Action callback);
        Window SetOnSubmitCallback(Action callback);
        Window SetOnCancelCallback(Action callback);

        WindowState State { get; }
    }
}
