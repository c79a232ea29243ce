using System;
using UnityEngine;

namespace ValroNex.UI
{
    public class WindowBehaviour : BaseMonoBehaviour
    {
        public event Action onShow = delegate { };
        public event Action onHide = delegate { };
        public event Action onClose = delegate { };
        public event Action onSubmit = delegate { };
        public event Action onCancel = delegate { };

        public WindowState State { get; private set; }

        protected virtual void Awake()
        {
            BuildUp();
        }

        public virtual void Initialize(object data)
        {
        }

        public virtual void BuildFrom(GameObject other)
        {
        }

        public virtual void Reset()
        {
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            State = WindowState.SHOWING;
            onShow();
        }

        public virtual void Hide(Action onHide = null)
        {
            State = WindowState.HIDDEN;
            gameObject.SetActive(false);
            if (onHide != null)
                onHide();
            this.onHide();
        }

        public virtual void Close(Action onClose = null)
        {
            if (State == WindowState.PREPARED_TO_CLOSE || State == WindowState.CLOSED)
                return;
            State = WindowState.PREPARED_TO_CLOSE;
            DoClose();
            if (onClose != null)
                onClose();
        }

        protected virtual void DoClose()
        {
            State = WindowState.CLOSED;
            onClose();
            Destroy(gameObject);
        }

        public void NotifySubmit()
        {
            onSubmit();
        }

        public void NotifyCancel()
        {
            onCancel();
        }
    }
}
