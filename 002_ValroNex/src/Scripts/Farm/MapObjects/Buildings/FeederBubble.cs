using System;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
    /// <summary>Bubble over the feeder, shown when it is tapped.</summary>
    public class FeederBubble : BaseMonoBehaviour
    {
        [SerializeField] private GameObject bubble;
        [SerializeField] private float lifetime = 3f;

        public BuildingView Owner { get; set; }

        public void Show(Action onHidden)
        {
            SetVisible(true);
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
            if (bubble != null)
            {
                bubble.SetActive(visible);
            }
        }
    }
}
