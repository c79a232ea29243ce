/*
 * Selection marker that fades in after a delay and fades out on request; the willShow flag lets
 * Hide cancel a fade-in that is still waiting.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.UI
{
    public class AnimalSelectionIndicator : BaseMonoBehaviour
    {
        [GetComponent(ComponentLocation.Self)]
        protected Image image;

        private bool willShow;

        private void Awake()
        {
            BuildUp();
        }

        public void Show(float timeout = 2f)
        {
            // An inactive object cannot run coroutines, so Show returns early in that case.
            if (!gameObject.activeSelf)
            {
                return;
            }

            image.color = new Color(1f, 1f, 1f, 0f);
            image.DOKill();
            StartCoroutine(ShowImpl(timeout));

            willShow = true;
        }

        private IEnumerator ShowImpl(float time)
        {
            yield return new WaitForSeconds(time);

            // If Hide ran during the wait it cleared this flag, so the image stays transparent.
            if (willShow)
            {
                image.DOKill();
                image.DOFade(1f, 0.5f);
            }
        }

        public void Hide()
        {
            if (!gameObject.activeSelf)
            {
                return;
            }

            willShow = false;

            image.DOKill();
            image.DOFade(0f, 0.5f);
        }
    }
}
