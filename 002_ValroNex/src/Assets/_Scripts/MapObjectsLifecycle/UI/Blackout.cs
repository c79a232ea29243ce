/*
 * A full-screen image behind a panel that is darkened to the set opacity, or left fully clear,
 * when shown. It raises OnClicked for each tap that reaches it.
 */
using System;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
    /// <summary>A dark (or clear) screen behind a panel that catches the taps around it.</summary>
    public class Blackout : BaseMonoBehaviour, IBlackout, IPointerClickHandler
    {
        [SerializeField] private Image image;
        /// <summary>
        /// Alpha used for the dark tint; the setter below changes it, and the change takes effect
        /// on the next Show.
        /// </summary>
        [SerializeField] private float opacity = 0.6f;

        /// <summary>
        /// The empty default delegate lets OnPointerClick raise the event without a null check.
        /// </summary>
        public event Action OnClicked = delegate { };

        public bool IsClear { get; set; }

        public float Opacity
        {
            set { opacity = value; }
        }

        public bool IsShown { get; private set; }

        public void Show()
        {
            IsShown = true;
            gameObject.SetActive(true);
            if (image != null)
            {
                // The tint is always black; only its alpha changes, 0 when IsClear is set and
                // opacity otherwise. A missing image still lets the object activate.
                image.color = new Color(0f, 0f, 0f, IsClear ? 0f : opacity);
            }
        }

        public void Hide()
        {
            IsShown = false;
            gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClicked();
        }
    }
}
