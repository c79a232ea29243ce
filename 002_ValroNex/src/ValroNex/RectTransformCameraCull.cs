/*
 * Hides or shows a UI element by setting its CanvasGroup alpha to 0 or 1, depending on whether its
 * RectTransform is visible to the main camera. A coroutine repeats this check every tenth of a
 * second while the component is active.
 */
using System.Collections;
using UnityEngine;

namespace ValroNex
{
    /// <summary>
    /// Глушит Child Weaker при работе Canvas Group перестает скрывать объекты при невидимости
    /// поэтому необходим данный компонент
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    [RequireComponent(typeof (RectTransform))]
    public class RectTransformCameraCull : BaseMonoBehaviour
    {
        [GetComponent(ComponentLocation.Self)]
        protected RectTransform rectTransform;

        [GetComponent(ComponentLocation.Self)]
        protected CanvasGroup canvasGroup;

        [SerializeField]
        protected bool activateOnAwake;

        private Coroutine checkVisibilityCoroutine;

        private void Awake()
        {
            if(activateOnAwake)
                Activate();
        }

        private void OnDestroy() {
            Deactivate();
        }

        public bool Active
        {
            // Activity is tracked only by whether a coroutine handle is held; Deactivate clears
            // the handle even when no coroutine was running.
            get { return checkVisibilityCoroutine != null; }
        }

        public void Activate()
        {
            if (canvasGroup == null)
                ResolveComponents();

            checkVisibilityCoroutine = StartCoroutine(CheckVisibility());
        }

        public void Deactivate()
        {
            if(checkVisibilityCoroutine != null)
                StopCoroutine(checkVisibilityCoroutine);
            checkVisibilityCoroutine = null;
        }

        private IEnumerator CheckVisibility()
        {
            while (true)
            {
                // Real-time waits keep the checks running while timeScale is 0; the first check
                // comes 0.1 s after Activate, so alpha stays unchanged until then.
                yield return new WaitForSecondsRealtime(0.1f);

                canvasGroup.alpha = rectTransform.IsVisibleFrom(Camera.main) ? 1 : 0;
            }
        }
    }
}
