/*
 * One button of the building context menu. It shows itself only for the menu modes listed in its
 * modes array and reports its type through a static handler that all buttons share.
 */
using System;
using System.Linq;
using ValroNex.Farm.Camera;
using UnityEngine;

namespace ValroNex.Farm.UI
{
    public class BuildingContextMenuButton : BaseMonoBehaviour
    {
        public enum ButtonType
        {
            Move,
            PlacingApply,
            PlacingCancel,
            Detail,
            AnimalShop,
            PutToInventory
        }

        [SerializeField]
        private ButtonType currentType;
        [SerializeField]
        private BuildingContextMenu.Mode[] modes;
        public static Action<ButtonType> OnPressAction;

        public bool IsShow
        {
            get;
            private set;
        }

        public void Show(BuildingContextMenu.Mode menuMode, bool isAnimated, Action onComplete)
        {
            // When the mode is not listed, the button stays as it is and onComplete is never
            // called.
            if (!modes.Contains(menuMode))
            {
                return;
            }

            gameObject.SetActive(true);
            IsShow = true;

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void Hide(bool isAnimated, Action onComplete)
        {
            IsShow = false;

            gameObject.SetActive(false);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// Does nothing until a menu has set the static handler through Activate.
        /// </summary>
        public void OnPressBtnEvent()
        {
            if (OnPressAction != null)
            {
                OnPressAction(currentType);
            }
        }
    }
}
