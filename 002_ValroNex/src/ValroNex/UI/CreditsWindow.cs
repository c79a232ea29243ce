/*
 * Builds a scrolling credits list from localized strings and loops it while the window is open.
 * Awake reads numbered credit keys, instantiates a logo, title or name element for each entry,
 * sizes the content to their total height and derives the scroll range and visible band. Show
 * saves and forces the time scale and starts the scroll coroutine; Close restores the time scale
 * and stops both the coroutine and the tween.
 */
using DG.Tweening;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using Time = UnityEngine.Time;
using UnityEngine.UI;
using Discord;

namespace ValroNex.UI
{
    public sealed class CreditsWindow : WindowBehaviour
    {
#pragma warning disable 0649

        [Dependency] private Reference<DogUIPreview> dogUIPreview;

        [SerializeField] private GameObject nameElement;
        [SerializeField] private GameObject titleElement;
        [SerializeField] private GameObject logoEGElement;
        [SerializeField] private GameObject logoLORVOZAElement;
        [GetComponentInChildren(ChildName = "ViewPlace")] private RectTransform trViewPlace;
        [GetComponentInChildren(ChildName = "AllStrings")] private RectTransform trContent;

#pragma warning restore 0649

        private const string strId = "credits_string_";
        private const string idEG = "[iconEG]";
        private const string idLORVOZA = "[iconLORVOZA]";
        private const string idTitle = "[title]";
        private const float ScrollTimeFactor = 1f;   // credits per second

        private List<string> credits;
        private List<GameObject> elements;
        private float scrollTime;
        private float startY;
        private float finishY;
        private Tweener tweener;
        private Coroutine scrollCredits;
        private float oldTimeScale;
        private float visibleMinY;
        private float visibleMaxY;

        protected override void Awake()
        {
            BuildUp();
            credits = GetCredits();
            elements = GetElements();
            var contentSize = elements.Select(e => e.GetComponent<RectTransform>().sizeDelta.y).Sum();
            // One second per credit entry, so 30 entries scroll for 30 seconds.
            scrollTime = credits.Count / ScrollTimeFactor;
            trContent.sizeDelta = new Vector2(trContent.sizeDelta.x, contentSize);
            var viewSize = trViewPlace.rect.height;
            // Start and finish sit half of view plus content height from zero, so a view of 400
            // and content of 1200 give startY -800 and finishY 800.
            var offset = (viewSize + trContent.rect.height) / 2f;
            startY = -offset;
            finishY = offset;
            // The visible band is 0.55 of the view height each way, so a view of 400 keeps
            // elements active between y -220 and 220.
            visibleMaxY = viewSize * 11f / 20f;
            visibleMinY = -visibleMaxY;
        }

        public override void Show()
        {
            base.Show();

            if (dogUIPreview.Value != null)
            {
                dogUIPreview.Value.ShowGreetingForcibly(DogUIPreview.GreetingAnimations.Random);
            }

            oldTimeScale = Time.timeScale;
            // Forcing timeScale to 1 keeps the scaled-time tween and fixed-update waits running;
            // Close puts back the saved value.
            Time.timeScale = 1.0f;
            scrollCredits = StartCoroutine(ScrollCredits());
        }

        public override void Close(Action onClose = null)
        {
            base.Close(onClose);

            if (dogUIPreview.Value != null)
            {
                dogUIPreview.Value.Deactivate();
            }

            Time.timeScale = oldTimeScale;
            StopCoroutine(scrollCredits);
            scrollCredits = null;
            if (tweener == null)
                return;
            tweener.Kill();
            tweener = null;
        }

        private static List<string> GetCredits()
        {
            var res = new List<string>();
            // Reads credits_string_1, credits_string_2 and so on, stopping at the first key whose
            // lookup returns the key itself; a missing first key gives an empty list.
            for (var i = 1; ; ++i)
            {
                var key = string.Concat(strId, i);
                var credit = Strings.Get(key);
                if (key == credit)
                    break;
                res.Add(credit);
            }
            return res;
        }

        private List<GameObject> GetElements()
        {
            var res = new List<GameObject>();
            foreach (var credit in credits)
            {
                GameObject element;
                // Exact marker entries become logo copies; an entry containing the title marker
                // becomes a title with the marker removed, and anything else is shown as a name.
                if (credit == idEG)
                {
                    element = Instantiate(logoEGElement);
                }
                else if (credit == idLORVOZA)
                {
                    element = Instantiate(logoLORVOZAElement);
                }
                else if (credit.Contains(idTitle))
                {
                    element = Instantiate(titleElement);
                    var text = element.GetComponent<Text>();
                    text.text = credit.Replace(idTitle, string.Empty);
                }
                else
                {
                    element = Instantiate(nameElement);
                    var text = element.GetComponent<Text>();
                    text.text = credit;
                }
                element.transform.SetParent(trContent);
                res.Add(element);
            }
            return res;
        }

        private IEnumerator ScrollCredits()
        {
            trContent.localPosition = new Vector3(trViewPlace.localPosition.x, startY);
            // On completion the tween restarts from startY, so the credits loop until Close kills
            // it.
            tweener = trContent.DOLocalMoveY(finishY, scrollTime).SetEase(Ease.Linear).OnComplete(() => tweener.Restart());
            yield return new WaitForFixedUpdate();
            // The layout group is turned off after one fixed update, once it has placed the
            // elements, so hiding elements below does not shift the others.
            trContent.GetComponent<VerticalLayoutGroup>().enabled = false;
            while (true)
            {
                foreach (var element in elements)
                {
                    // An element's position in view space is its own local Y plus the content's
                    // offset.
                    var y = element.transform.localPosition.y + trContent.transform.localPosition.y;
                    var setActive = (y >= visibleMinY) && (y <= visibleMaxY);
                    element.SetActive(setActive);
                }
                yield return new WaitForFixedUpdate();
            }
        }

        public void OnCloseClicked()
        {
            Close();
        }
    }
}
