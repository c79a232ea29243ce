using System;
using Discord;
using ValroNex.Farm.Camera;
using ValroNex.Farm.MapObjects.Buildings;
using UnityEngine;

namespace ValroNex.Farm.UI
{
    [InjectableSceneObject]
    public class BuildingContextMenu : BaseMonoBehaviour
    {
        public enum Mode
        {
            Standard,
            Placing,
            Animal,
            Persistent_Building
        }

        [SerializeField]
        private BuildingContextMenuButton[] btns;

        private BuildingView previousOwnerTransform;
        private BuildingView ownerTransform;

        private Vector3 prefabLocalPosition;

        private bool isItEditMode;
        private bool isShown;
        private Mode currentMode;

        public Action<BuildingContextMenuButton.ButtonType, BuildingView> OnClickButtonAction;

        public bool IsItEditMode
        {
            get
            {
                return isItEditMode;
            }

            set
            {
                isItEditMode = value;

                if (isShown)
                {
                    Hide(true, null);
                }
            }
        }

        public void Activate(BuildingView owner, Mode mode)
        {
            if (BuildingContextMenuButton.OnPressAction == null || BuildingContextMenuButton.OnPressAction.Target != this)
            {
                BuildingContextMenuButton.OnPressAction = OnClickButton;
            }

            previousOwnerTransform = ownerTransform;
            ownerTransform = owner;
            currentMode = mode;
        }

        public void Show(bool isAnimated, Action onComplete)
        {
            if (IsItEditMode)
            {
                return;
            }

            if (previousOwnerTransform != null)
            {
                Hide(true, () =>
                {
                    previousOwnerTransform = null;
                    Show(isAnimated, onComplete);
                });
                return;
            }

            bool isFirstCallback = false;

            foreach (var item in btns)
            {
                item.Show(currentMode, true, isFirstCallback ? null : onComplete);
                isFirstCallback |= item.IsShow;
            }

            isShown = true;

            if (!isFirstCallback && onComplete != null)
            {
                onComplete();
            }
        }

        public void Hide(bool isAnimated, Action onComplete)
        {
            bool isFirstCallback = false;

            foreach (var item in btns)
            {
                if (!item.IsShow)
                {
                    continue;
                }

                item.Hide(true, isFirstCallback ? null : onComplete);
                isFirstCallback = true;
            }

            isShown = false;

            if (!isFirstCallback && onComplete != null)
            {
                onComplete();
            }
        }

        public void Update()
        {
            if (ownerTransform == null)
            {
                return;
            }

            var forward = -UnityEngine.Camera.main.transform.forward;
            transform.position = ownerTransform.transform.position + forward * 20;
        }

        public void SetInteractable(bool value)
        {
            GetComponent<CanvasGroup>().interactable = value;
            GetComponent<CanvasGroup>().blocksRaycasts = value;
        }

        private void OnClickButton(BuildingContextMenuButton.ButtonType buttonType)
        {
            if (OnClickButtonAction != null)
            {
                OnClickButtonAction(buttonType, ownerTransform);
            }
        }
    }
}
