/*
 * Drives a dog speech bubble that shows one of three dialog kinds: plain text, new animals or an
 * icon bubble. It picks which child object is active and fades a shared canvas group in and out.
 * For each kind it keeps an allow flag, a current dialog and one queued dialog, in dictionaries
 * keyed by the Type enum. A disallowed kind stores the request in its queue slot, and
 * ChangeAllowingState replays it when the flag turns back on. Icon bubbles rank by Priority and
 * give way to the other kinds: showing those marks the bubble as hiding, and hiding them tries to
 * bring the bubble back.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Discord;
using ValroNex.Farm.Camera;
using UnityDI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroNex.Farm.UI.Dog
{
    public class DogDialogController : BaseMonoBehaviour
    {
        [SerializeField]
        private GameObject simpleDialog;

        [SerializeField]
        private GameObject newAnimalDialog;

        [SerializeField]
        private GameObject iconBubbleDialog;

        [SerializeField]
        private CanvasGroup dialogCanvasGroup;

        [SerializeField]
        private Text simpleDialogText;

        [SerializeField]
        private Image iconReward;

        [SerializeField]
        private Image iconExclamation;

        [Dependency]
        protected Reference<CameraController> cameraController;

        [Dependency]
        protected Reference<FarmPanel> farmPanel;

        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;

        private Dictionary<Type, bool> allowingStates;
        private Dictionary<Type, DogDialog> current;
        private Dictionary<Type, DogDialog> queue;

        private Vector3 startScale;
        private float startZoom;

        private RectTransform simpleDialogRect;
        private Vector3 startSimpleDialogScale;
        private Vector3 startSimpleDialogPosition;

        private void Awake()
        {
            BuildUp();
            startScale = transform.localScale;
            // The zoom at wake time is the baseline for UpdateScale, so the object keeps its
            // authored scale at this zoom.
            startZoom = cameraController.Value.ZoomFactor;
            InitDialogs();
            InitDialogParams();
        }

        /// <summary>
        /// Every value of the Type enum gets a null current dialog, a null queue slot and an
        /// allowed flag of true, so later indexing by any kind finds a key.
        /// </summary>
        private void InitDialogs()
        {
            current = new Dictionary<Type, DogDialog>();
            queue = new Dictionary<Type, DogDialog>();
            allowingStates = new Dictionary<Type, bool>();

            foreach (var item in Enum.GetValues(typeof(Type)))
            {
                var type = (Type)item;
                current.Add(type, null);
                queue.Add(type, null);
                allowingStates.Add(type, true);
            }
        }

        private void InitDialogParams()
        {
            simpleDialogRect = simpleDialog.GetComponent<RectTransform>();
            startSimpleDialogPosition = simpleDialogRect.anchoredPosition;
            startSimpleDialogScale = simpleDialog.transform.localScale;
        }

        private void Update()
        {
            UpdateScale();
        }

        private void UpdateScale()
        {
            if (cameraController != null && cameraController.Value != null)
            {
                // Scale follows zoom proportionally: with startScale (1,1,1), startZoom 2 and a
                // current ZoomFactor of 3, the local scale becomes (1.5,1.5,1.5).
                transform.localScale = startScale * (cameraController.Value.ZoomFactor / startZoom);
            }
        }

        /// <summary>
        /// A dialog whose runtime class does not match dialogType is dropped silently, and kinds
        /// outside these three cases do nothing.
        /// </summary>
        public void ShowDialog(Type dialogType, DogDialog dialog)
        {
            switch (dialogType)
            {
                case Type.Simple:
                    {
                        if (!(dialog is SimpleDialog)) return;
                        ShowSimpleDialog(dialog as SimpleDialog);
                    }
                    break;
                case Type.NewAnimals:
                    {
                        if (!(dialog is NewAnimalsDialog)) return;
                        ShowNewAnimalDialog(dialog as NewAnimalsDialog);
                    }
                    break;
                case Type.IconBubble:
                    {
                        if (!(dialog is IconBubbleDialog)) return;
                        TryToShowIconBubbleDialog(dialog as IconBubbleDialog);
                    }
                    break;
            }
        }

        public void HideDialog(Type dialogType, Action onComplete = null)
        {
            switch (dialogType)
            {
                case Type.Simple:
                    {
                        HideSimpleDialog(onComplete);
                    }
                    break;
                case Type.NewAnimals:
                    {
                        HideNewAnimalsDialog(onComplete);
                    }
                    break;
                case Type.IconBubble:
                    {
                        HideIconBubbleDialog(onComplete);
                    }
                    break;
            }
        }

        private void ShowSimpleDialog(SimpleDialog dialog)
        {
            // While this kind is disallowed, only the newest request is kept; an earlier queued
            // one is overwritten.
            if (!allowingStates[Type.Simple])
            {
                queue[Type.Simple] = dialog;
                return;
            }
            queue[Type.Simple] = null;

            // The queue slot is already cleared here, so an empty text consumes the request
            // without showing anything or changing the current dialog.
            if (dialog.Text == string.Empty) return;

            SetDialogsActive(dialog);
            Show(dialog.OnShown);
            simpleDialogText.text = dialog.Text;
            // Scale and offset are applied to the start values captured in InitDialogParams, so
            // each dialog is placed relative to the original layout, not the previous dialog.
            simpleDialog.transform.localScale = startSimpleDialogScale * dialog.Scale;
            simpleDialogRect.anchoredPosition = startSimpleDialogPosition + new Vector3(0, dialog.OffsetY, 0);
            current[Type.Simple] = dialog;
            // The bubble stays recorded as current but is flagged as hiding, which lets
            // TryToShowIconBubbleDialog restore it once this dialog hides.
            SetIconBubbleDialogHidings();
        }

        private void ShowNewAnimalDialog(NewAnimalsDialog dialog)
        {
            if (!allowingStates[Type.NewAnimals])
            {
                queue[Type.NewAnimals] = dialog;
                return;
            }
            queue[Type.NewAnimals] = null;

            SetDialogsActive(dialog);
            Show(dialog.OnShown);
            current[Type.NewAnimals] = dialog;
            SetIconBubbleDialogHidings();
        }

        private void TryToShowIconBubbleDialog(IconBubbleDialog dialog)
        {
            // While bubbles are disallowed, a request is queued if no bubble is current or if it
            // outranks the current one; otherwise it is dropped.
            if (!allowingStates[Type.IconBubble])
            {
                if (current[Type.IconBubble] == null)
                {
                    queue[Type.IconBubble] = dialog;
                }
                else if (dialog.Priority > (current[Type.IconBubble] as IconBubbleDialog).Priority)
                {
                    queue[Type.IconBubble] = dialog;
                }
                return;
            }
            queue[Type.IconBubble] = null;

            if (current[Type.IconBubble] == null)
            {
                ShowIconBubbleDialog(dialog);
            }
            else
            {
                var currentDialog = current[Type.IconBubble] as IconBubbleDialog;
                // A hiding bubble is covered by another kind, so the new bubble replaces it at
                // once without a fade-out; this is also how the same bubble comes back after a
                // text dialog hides.
                if (currentDialog.IsHiding)
                {
                    ShowIconBubbleDialog(dialog);
                }
                else
                {
                    // The same instance already on screen is ignored, and a bubble of lower or
                    // equal priority is dropped; a higher one waits for the fade-out before
                    // showing.
                    if (dialog == currentDialog) return;
                    if (dialog.Priority > currentDialog.Priority)
                    {
                        HideIconBubbleDialog(() =>
                        {
                            ShowIconBubbleDialog(dialog);
                        });
                    }
                }
            }
        }

        private void ShowIconBubbleDialog(IconBubbleDialog dialog)
        {
            SetDialogsActive(dialog);
            Show(dialog.OnShown);
            // Icon.Reward enables the reward image and Icon.QuestBlock the exclamation image; any
            // other Icon value shows neither.
            iconReward.gameObject.SetActive(dialog.Icon == Icon.Reward);
            iconExclamation.gameObject.SetActive(dialog.Icon == Icon.QuestBlock);

            // Clearing IsHiding marks the bubble as on screen again, so later requests are
            // compared against its priority.
            current[Type.IconBubble] = dialog;
            (current[Type.IconBubble] as IconBubbleDialog).IsHiding = false;
        }

        private void Show(Action onShown = null)
        {
            // Alpha is reset to 0 first, so every show fades in from transparent over 0.3 s;
            // onShown runs only after the tween completes.
            dialogCanvasGroup.alpha = 0;
            dialogCanvasGroup.DOFade(1, 0.3f).OnComplete(() =>
            {
                if (onShown != null) onShown();
            });
        }

        /// <summary>
        /// Only the child matching the dialog's class stays active, and all kinds share one canvas
        /// group, so only one kind is visible at a time.
        /// </summary>
        private void SetDialogsActive(DogDialog dialog)
        {
            simpleDialog.SetActive(dialog is SimpleDialog);
            newAnimalDialog.SetActive(dialog is NewAnimalsDialog);
            iconBubbleDialog.SetActive(dialog is IconBubbleDialog);
        }

        private void SetIconBubbleDialogHidings()
        {
            if (current[Type.IconBubble] == null) return;
            if (!(current[Type.IconBubble] is IconBubbleDialog)) return;

            (current[Type.IconBubble] as IconBubbleDialog).IsHiding = true;
        }

        private void HideSimpleDialog(Action onComplete = null)
        {
            HideWithShowingIconBubble(Type.Simple, onComplete);
        }

        private void HideNewAnimalsDialog(Action onComplete = null)
        {
            HideWithShowingIconBubble(Type.NewAnimals, onComplete);
        }

        private void HideIconBubbleDialog(Action onComplete = null)
        {
            // With no current bubble, only a pending queued bubble is discarded, and onComplete is
            // not invoked.
            if (current[Type.IconBubble] == null)
            {
                queue[Type.IconBubble] = null;
                return;
            }
            // Current is cleared only after the 0.3 s fade, so calls made during the fade still
            // see the old bubble.
            Hide(() =>
            {
                if (current[Type.IconBubble] != null)
                    current[Type.IconBubble] = null;
                if (onComplete != null) onComplete();
            });
        }

        private void HideWithShowingIconBubble(Type type, Action onComplete)
        {
            // Nothing of this kind is current, so the method returns and onComplete is never
            // called.
            if (current[type] == null) return;
            Hide(() =>
            {
                current[type] = null;
                if (onComplete != null) onComplete();
                // A bubble still recorded here was flagged as hiding, so TryToShowIconBubbleDialog
                // re-shows it; this runs after the caller's onComplete.
                if (current[Type.IconBubble] != null)
                {
                    TryToShowIconBubbleDialog(current[Type.IconBubble] as IconBubbleDialog);
                }
            });
        }

        private void Hide(Action onComplete = null)
        {
            // Unlike Show, alpha is not reset, so the fade starts from whatever alpha is current.
            dialogCanvasGroup.DOFade(0, 0.3f).OnComplete(() =>
            {
                if (onComplete != null) onComplete();
            });
        }

        public void ChangeAllowingState(Type dialogType, bool value)
        {
            // Setting the same value again is a no-op, so a queued dialog is not replayed twice.
            if (allowingStates[dialogType] == value) return;
            allowingStates[dialogType] = value;
            if (value && queue[dialogType] != null)
            {
                // ShowDialog clears the queue slot once the dialog is accepted.
                ShowDialog(dialogType, queue[dialogType]);
            }
            if (!value)
            {
                // Disabling hides the current dialog of this kind; for text and new-animals
                // dialogs the queue slot is kept for the next enable.
                HideDialog(dialogType);
            }
        }
    }
}
