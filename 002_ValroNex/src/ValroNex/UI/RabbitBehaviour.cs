/*
 * Switches the animator to a random idle state whenever any reported animator state exits.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace ValroNex.UI
{
    public class RabbitBehaviour : MonoBehaviour, StateReporter.IStateExitHandler
    {
        Animator animator;

        #region StateReporter.IStateExitHandler implementation

        public void OnStateExited(int nameHash)
        {
            ChangeAnimation();
        }

        void ChangeAnimation()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }

            // A roll of 50 or more plays Idle2, anything lower plays Idle1; the Animator is
            // fetched on first use.
            int result = Dice.RollD100();

            animator.Play(result >= 50 ? "Idle2" : "Idle1");
        }
        #endregion
    }
}
