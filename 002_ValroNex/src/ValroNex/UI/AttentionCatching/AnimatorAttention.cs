/*
 * Attention effect driven by an Animator: TurnOn and TurnOff set a bool parameter, and
 * PlayAnimation fires a trigger.
 */
using UnityEngine;

namespace ValroNex.UI.AttentionCatching
{
    public class AnimatorAttention : MonoBehaviour, AttentionCatcher
    {
        [SerializeField] private Animator animator;
        [SerializeField] private string attentionParameter = "Attention";
        [SerializeField] private string playTrigger = "Play";

        public bool IsOn { get; private set; }

        protected Animator Animator
        {
            get
            {
                // Looked up in the children while the field is unset; if no Animator is found, the
                // calls below do nothing.
                if (animator == null)
                    animator = GetComponentInChildren<Animator>();
                return animator;
            }
        }

        public void TurnOn()
        {
            SetOn(true);
        }

        public void TurnOff()
        {
            SetOn(false);
        }

        public void PlayAnimation()
        {
            SetTrigger(playTrigger);
        }

        protected void SetTrigger(string trigger)
        {
            if (Animator != null)
                Animator.SetTrigger(trigger);
        }

        private void SetOn(bool on)
        {
            // Repeated values are ignored. Since IsOn starts false, a TurnOff before any TurnOn
            // leaves the animator untouched.
            if (IsOn == on)
                return;
            IsOn = on;
            if (Animator != null)
                Animator.SetBool(attentionParameter, on);
        }
    }
}
