using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class FocusableInputField : InputField, IPointerDownHandler
    {
        public event Action onPointerDown = delegate { };

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown();
        }
    }
}
