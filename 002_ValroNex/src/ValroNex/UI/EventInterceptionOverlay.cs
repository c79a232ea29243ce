/*
 * Overlay that activates its blocker object while shown and routes taps. A tap inside a registered
 * field runs that field's click action. Otherwise the overlay's onClick runs, either once or on
 * every tap depending on the collection type. Drags only reach the fields' swipe actions. A
 * tap-to-continue hint can be delayed, and input is ignored until it appears.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValroNex.UI
{
    [InjectableSceneObject]
    public class EventInterceptionOverlay : BaseMonoBehaviour, IPointerClickHandler, IDragHandler
    {
        public enum CollectionType
        {
            One,
            Several
        }

        [SerializeField] private GameObject blocker;
        [SerializeField] private GameObject tapToContinue;

        private Action onClick;
        private Action onHide;
        private CollectionType collectionType;
        private bool clickable = true;
        private readonly List<OverlayField> fields = new List<OverlayField>();

        public bool IsShowing { get; private set; }

        /// <summary>
        /// Each Show accepts input again and hides the hint; fields added earlier stay registered
        /// until Hide.
        /// </summary>
        public void Show(UnityEngine.Object owner, Action onClick = null, Action onHide = null, CollectionType collectionType = CollectionType.One)
        {
            this.onClick = onClick;
            this.onHide = onHide;
            this.collectionType = collectionType;
            clickable = true;
            SetTapToContinueVisible(false);
            SetShowing(true);
        }

        public void Hide()
        {
            // The callback is taken and the state cleared first, so a callback that shows the
            // overlay again keeps its new settings.
            var hideCallback = onHide;
            onClick = null;
            onHide = null;
            fields.Clear();
            SetShowing(false);
            if (hideCallback != null)
                hideCallback();
        }

        public void AddField(OverlayField field)
        {
            if (field != null)
                fields.Add(field);
        }

        public void SetTapToContinue(bool enabled, float delay = 0f)
        {
            // Example: (true, 1.5) ignores input for 1.5 s and then shows the hint; (true, 0)
            // shows it now; (false, any delay) hides it and accepts input.
            clickable = !enabled || delay <= 0f;
            if (!enabled || delay <= 0f)
            {
                SetTapToContinueVisible(enabled);
                return;
            }
            DoAfterDelay(delay, () =>
            {
                clickable = true;
                SetTapToContinueVisible(true);
            });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsShowing || !clickable)
                return;
            var field = FieldAt(eventData.position);
            // A field that is hit takes the tap even without a click action, so onClick does not
            // run.
            if (field != null)
            {
                if (field.OnClick != null)
                    field.OnClick();
                return;
            }
            if (onClick == null)
                return;
            var callback = onClick;
            // In One mode onClick is cleared before it runs, so only the first tap outside the
            // fields fires it; Several keeps it for every tap.
            if (collectionType == CollectionType.One)
                onClick = null;
            callback();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsShowing || !clickable)
                return;
            var field = FieldAt(eventData.position);
            // Drags outside fields, or over fields without a swipe action, are dropped; a swipe
            // action runs on every drag event over its field.
            if (field != null && field.OnSwipe != null)
                field.OnSwipe();
        }

        // The fields' rects are in the main canvas' pixels (CameraUtils.GetCanvasPoint), as their owners build them;
        // without fields (the match scene's overlay, whose canvas has no scaler) there is nothing to convert.
        private OverlayField FieldAt(Vector2 screenPosition)
        {
            if (fields.Count == 0)
                return null;
            var point = CameraUtils.GetCanvasPoint(screenPosition);
            // Where fields overlap, the earliest added field wins.
            return fields.Find(x => x.Rect.Contains(point));
        }

        private void SetShowing(bool showing)
        {
            IsShowing = showing;
            if (blocker != null)
                blocker.SetActive(showing);
        }

        private void SetTapToContinueVisible(bool visible)
        {
            if (tapToContinue != null)
                tapToContinue.SetActive(visible);
        }
    }

    /// <summary>
    /// Immutable hit area with optional click and swipe actions; a null action is skipped.
    /// </summary>
    public class OverlayField
    {
        public readonly Rect Rect;
        public readonly Action OnClick;
        public readonly Action OnSwipe;

        public OverlayField(Rect rect, Action onClick, Action onSwipe)
        {
            Rect = rect;
            OnClick = onClick;
            OnSwipe = onSwipe;
        }
    }
}
