/*
 * Level-complete banner. Show activates it, fires the animator's Show trigger, plays every
 * confetti particle system found in its children and deactivates it again after hideDelay seconds.
 */
using Discord;
using ValroNex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class LevelCompletePhrase : PanelBehaviour
    {
        [GetComponentInChildren] 
        private Animator animator;
        [GetComponentInChildren(ChildName = "Title")]
        private Text titleText;

        /// <summary>
        /// Seconds the banner stays active after Show, set in the inspector.
        /// </summary>
        [SerializeField]
        private float hideDelay;

        private ParticleSystem[] confettiEmitters;
        private GameObject root;
        
        protected override void Awake()
        {
            base.Awake();

            titleText.text = Strings.Get("level_complete_message");
            // Emitters are collected once in Awake, so particle systems added to the children
            // later are not played.
            confettiEmitters = GetComponentsInChildren<ParticleSystem>();
            root = gameObject;
            // Starts inactive until Show is called.
            ShowRoot(false);
        }

        private void ShowRoot(bool newShow)
        {
            root.SetActive(newShow);
        }

        public void Show()
        {
            ShowRoot(true);
            animator.SetTrigger("Show");
            PlayEmitters();
            DoAfterDelay(hideDelay, () => ShowRoot(false));
        }

        private void PlayEmitters()
        {
            for (var index = 0; index < confettiEmitters.Length; index++)
            {
                confettiEmitters[index].Play();
            }
        }
    }
}
