/*
 * Screen-space speech bubble that follows an animal. Callers chain CreateBuilder, the setters and
 * Show. Show stores the text and owner and schedules a hide that only takes effect if no newer
 * Show has happened. LateUpdate keeps the bubble over the owner's projected position, and
 * UpdateBubble shows it only while it is both shown and allowed to be visible.
 */
using Discord;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Farm.UI
{
    /// <summary>A speech bubble on screen over an animal on the farm.</summary>
    [InjectableSceneObject]
    public class ScreenSpaceAnimalDialog : BaseMonoBehaviour
    {
        public enum Mode
        {
            TextOnly
        }

        public class Builder
        {
            private readonly ScreenSpaceAnimalDialog dialog;
            private Mode mode;
            private string text;
            private Transform owner;
            /// <summary>
            /// Lifetime is 3 seconds unless SetLifetime is called.
            /// </summary>
            private float lifetime = 3f;

            public Builder(ScreenSpaceAnimalDialog dialog)
            {
                this.dialog = dialog;
            }

            public Builder SetMode(Mode mode)
            {
                this.mode = mode;
                return this;
            }

            public Builder SetText(string text)
            {
                this.text = text;
                return this;
            }

            public Builder SetOwnerTransform(Transform owner)
            {
                this.owner = owner;
                return this;
            }

            public Builder SetLifetime(float lifetime)
            {
                this.lifetime = lifetime;
                return this;
            }

            /// <summary>
            /// Sends the builder's current values, so the same builder can be changed and shown
            /// again.
            /// </summary>
            public void Show()
            {
                dialog.Show(mode, text, owner, lifetime);
            }
        }

        [SerializeField] private GameObject bubble;
        [SerializeField] private Text label;

        /// <summary>
        /// Counts Show calls so a delayed hide can tell whether it is still current. For example,
        /// Show at t=0 with 3s gets id 1, and Show at t=2 gets id 2; at t=3 the first callback sees
        /// 1≠2 and does nothing, and the bubble hides at t=5.
        /// </summary>
        private int shown;
        /// <summary>
        /// Independent of IsShown, so ChangeVisible(false) hides the bubble without ending the
        /// dialog, and ChangeVisible(true) brings it back if it is still shown.
        /// </summary>
        private bool visible = true;

        public string Text { get; private set; }
        public Transform Owner { get; private set; }
        public bool IsShown { get; private set; }

        public Builder CreateBuilder()
        {
            return new Builder(this);
        }

        private void Show(Mode mode, string text, Transform owner, float lifetime)
        {
            Text = text;
            Owner = owner;
            IsShown = true;
            if (label != null)
            {
                label.text = text;
            }
            UpdateBubble();
            int id = ++shown;
            DoAfterDelay(lifetime, () =>
            {
                if (id == shown)
                {
                    Hide();
                }
            });
        }

        public void Hide()
        {
            IsShown = false;
            UpdateBubble();
        }

        public void ChangeVisible(bool value)
        {
            visible = value;
            UpdateBubble();
        }

        private void LateUpdate()
        {
            // Runs in LateUpdate, after the Update calls, so the owner's movement in the current
            // frame is already applied; positions are also updated while the bubble is hidden by
            // ChangeVisible.
            if (IsShown && Owner != null && UnityEngine.Camera.main != null && bubble != null)
            {
                // WorldToScreenPoint returns pixel coordinates, and they are written straight into
                // the bubble's position.
                bubble.transform.position = UnityEngine.Camera.main.WorldToScreenPoint(Owner.position);
            }
        }

        private void UpdateBubble()
        {
            if (bubble != null)
            {
                bubble.SetActive(IsShown && visible);
            }
        }
    }
}
