/*
 * Freezes an animator on a chosen pose by playing the named state on layer 0 at a normalized time
 * from 0 to 1, then stepping it one 60th of a second so the pose shows at once. Editing the fields
 * in the editor re-poses an active object, and ResetPose returns to "Happy" at time 0.
 */
using UnityEngine;


namespace ValroNex
{
    public class AnimalPoseController : BaseMonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private string animationClip;
        [SerializeField]
        [Range(0f, 1f)]
        private float time;

        public Animator Animator
        {
            get
            {
                return this.animator;
            }
            set
            {
                this.animator = value;
            }
        }

        public void UpdatePose()
        {
            this.Animator.Play(animationClip, 0, this.time);
            // A manual one-frame step applies the pose now instead of on the next frame.
            this.Animator.Update(1.0f / 60.0f);
        }

        public void OnValidate()
        {
            if (this.gameObject.activeInHierarchy)
            {
                UpdatePose();
            }
        }

        public void ResetPose()
        {
            this.animationClip = "Happy";
            this.time = 0f;
            this.UpdatePose();
        }
    }
}
