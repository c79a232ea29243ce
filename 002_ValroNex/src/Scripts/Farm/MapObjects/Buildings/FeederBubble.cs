/*
 * Shows a bubble for a fixed lifetime, then hides it and calls the caller's onHidden. Pressing the
 * bubble's button hides it and opens the barn panel. Show can be called again at any time, and
 * each call schedules its own delayed hide.
 */
using System;
using Discord;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using ValroNex.Farm.UI;

namespace ValroNex.Farm.MapObjects.Buildings
{
    /// <summary>Bubble over the feeder, shown when it is tapped once the barn is unlocked; tapping it opens the barn.</summary>
    public class FeederBubble : BaseMonoBehaviour
    {
        [SerializeField] private GameObject bubble;
        [SerializeField] private Button button;
        [SerializeField] private float lifetime = 3f;

        [Dependency] protected Reference<BarnPanel> barnPanel;

        public BuildingView Owner { get; set; }

        private void Awake()
        {
            BuildUp();
            if (button != null)
            {
                // This only hides the bubble; the timer from Show still fires later and still
                // calls onHidden.
                button.onClick.AddListener(() => { SetVisible(false); barnPanel.Value.Show(); });
            }
        }

        public void Show(Action onHidden)
        {
            SetVisible(true);
            // Nothing cancels this timer, so onHidden runs lifetime seconds after Show even when
            // the button has already hidden the bubble.
            DoAfterDelay(lifetime, () =>
            {
                SetVisible(false);
                if (onHidden != null)
                {
                    onHidden();
                }
            });
        }

        private void SetVisible(bool visible)
        {
            // With no bubble assigned, showing and hiding do nothing, but the timer and onHidden
            // still run.
            if (bubble != null)
            {
                bubble.SetActive(visible);
            }
        }
    }
}
