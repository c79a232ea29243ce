/*
 * On/off control switched by pointer clicks. Toggle flips the state, refreshes the view with
 * animation and invokes OnStateChanged. Setting IsOn from code refreshes without animation and
 * raises no event. UpdateView activates onObject when on and offObject when off, skips any that
 * are unassigned, and is overridden by subclasses to add visuals.
 */
using ValroNex;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroNex.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class UIToggle : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool isOn;
        [SerializeField] private GameObject onObject;
        [SerializeField] private GameObject offObject;

        public UnityEngine.Events.UnityEvent OnStateChanged;

        public bool IsOn
        {
            get { return isOn; }
            set
            {
                isOn = value;
                UpdateView(false);
            }
        }

        public GameObject OnObject
        {
            get { return onObject; }
            set { onObject = value; }
        }

        public GameObject OffObject
        {
            get { return offObject; }
            set { offObject = value; }
        }

        public void Toggle()
        {
            isOn = !isOn;
            UpdateView(true);

            if (null != OnStateChanged)
            {
                OnStateChanged.Invoke();
            }
        }

        /// <summary>
        /// Unity calls this when Inspector values change, so the on and off objects match isOn in
        /// the editor.
        /// </summary>
        public void OnValidate()
        {
            UpdateView(false);
        }

        protected virtual void UpdateView(bool withAnimation)
        {
            if (onObject != null)
            {
                onObject.SetActive(isOn);
            }

            if (offObject != null)
            {
                offObject.SetActive(!isOn);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Toggle();
        }
    }
}
