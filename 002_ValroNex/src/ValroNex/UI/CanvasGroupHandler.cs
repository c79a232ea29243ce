/*
 * Shows or hides a CanvasGroup according to the chosen settings. Interactable and raycast blocking
 * change at once. Alpha either fades with DOTween over duration or jumps straight to its value
 * when Instantly is included.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ValroNex
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasGroupHandler : MonoBehaviour
    {
        public enum Setting
        {
            Alpha,
            Interactable,
            BlocksRaycasts,
            Instantly
        }

        /// <summary>
        /// Returns a new list each time, so callers may change it freely.
        /// </summary>
        public static List<Setting> DefaultSettings
        {
            get { return new List<Setting> { Setting.Alpha, Setting.Interactable, Setting.BlocksRaycasts }; }
        }

        public static List<Setting> DefaultInstantlySettings
        {
            get { return new List<Setting> { Setting.Alpha, Setting.Interactable, Setting.BlocksRaycasts, Setting.Instantly }; }
        }

        [SerializeField] private float duration = 0.3f;

        private CanvasGroup Group
        {
            get { return GetComponent<CanvasGroup>() ?? gameObject.AddComponent<CanvasGroup>(); }
        }

        public void Show(Action onComplete = null)
        {
            Apply(DefaultSettings, true, onComplete);
        }

        public void Hide(Setting setting)
        {
            Apply(new List<Setting> { setting }, false, null);
        }

        public void Hide(List<Setting> settings, Action onComplete = null)
        {
            Apply(settings, false, onComplete);
        }

        private void Apply(List<Setting> settings, bool visible, Action onComplete)
        {
            var group = Group;
            if (settings.Contains(Setting.Interactable))
                group.interactable = visible;
            if (settings.Contains(Setting.BlocksRaycasts))
                group.blocksRaycasts = visible;
            // Without Alpha, or with Instantly, there is no tween and onComplete runs immediately.
            // Example: Hide(Setting.BlocksRaycasts) only stops raycasts and leaves alpha as it is.
            if (!settings.Contains(Setting.Alpha) || settings.Contains(Setting.Instantly))
            {
                if (settings.Contains(Setting.Alpha))
                    group.alpha = visible ? 1f : 0f;
                if (onComplete != null)
                    onComplete();
                return;
            }
            // Running tweens are killed first so an earlier fade cannot fight this one. A fade
            // killed this way never calls its own onComplete.
            group.DOKill();
            var tween = group.DOFade(visible ? 1f : 0f, duration);
            if (onComplete != null)
                tween.OnComplete(() => onComplete());
        }
    }
}
