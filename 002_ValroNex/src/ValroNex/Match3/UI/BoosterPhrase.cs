/*
 * Plays the message announcing passive boosters at level start. ShowBoosterCount reads how many
 * boosters the started level selected. With one or more, it shows the panel, sets the animator's
 * Phase to that count and schedules the spawn action after the configured delay. With none, it
 * finishes at once. When the animator enters Idle while Phase is above zero, OnActivation resets
 * Phase, runs the stored onFinish once and hides the panel.
 */
using Discord;
using ValroNex.Audio;
using ValroNex.Match3.Settings.Graphics;
using ValroNex.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex.Match3.UI
{
    public class BoosterPhrase : PanelBehaviour, StateReporter.IStateEnterHandler
    {
        [Dependency]
        protected IMatch3Controller match3Controller;
        [Dependency]
        protected Reference<AnimationDurationSettings> timingSettings;
        [Dependency]
        protected AudioManager audioManager;
        
        [GetComponent(ComponentLocation.Self)]
        private CanvasGroup canvasGroup;

        [GetComponentInChildren] 
        private Animator anim;
        public Animator Anim { get { return anim; } }

        protected int phaseIntHash;
        protected int idleStateHash;
        protected Image[] images;
        /// <summary>
        /// Stored on each ShowBoosterCount call and cleared after it runs, so it fires at most
        /// once.
        /// </summary>
        private System.Action onFinish = null; 
        private GameObject root;

        protected override void Awake()
        {
            base.Awake();
            root = gameObject;
            // Hashes cached once to compare with the animator's Phase parameter and the state
            // hashes reported on entry.
            phaseIntHash = Animator.StringToHash("Phase");
            idleStateHash = Animator.StringToHash("Idle");
            images = GetComponentsInChildren<Image>();
            // Starts hidden, with every child image's alpha at zero.
            ShowRoot(false);
        }
        
        public void Initialize()
        {
        }

        public void ShowBoosterCount(System.Action boosterSpawn, System.Action onFinish = null)
        {
            this.onFinish = onFinish;
            int boostersCount = match3Controller.StartedLevel.SelectedBoosters.Count;
            
            if (boostersCount > 0)
            {
                ShowPhase(boostersCount);
                SpawnBoosters(timingSettings.Value.PassiveBoosterSpawn, boosterSpawn);
            }
            else
            {
                // No boosters: Phase goes to 0 and onFinish runs straight away without the panel
                // showing.
                OnActivation();
            }
        }

        protected void ShowPhase(int phase)
        {
            ShowRoot(true);
            canvasGroup.alpha = 1;
            audioManager.PlaySound("match3_passive_booster_message");
            Anim.SetInteger(phaseIntHash, phase);
        }

        protected void OnActivation()
        {
            Anim.SetInteger(phaseIntHash, 0);
            // The hide sits inside the null check, so without a callback the panel stays active
            // here.
            if (onFinish != null)
            {
                onFinish();
                onFinish = null;
                ShowRoot(false);
            }
        }

        public void OnStateEntered(int nameHash)
        {
            var isIdle = nameHash == idleStateHash;
            var isShowing = Anim.GetInteger(phaseIntHash) > 0;
            
            if (isIdle)
            {
                canvasGroup.alpha = 0f;
                if (isShowing)
                {
                    OnActivation();
                }
            }
        }

        protected void SpawnBoosters(float delay, System.Action boosterSpawn)
        {
            // Throws if no spawn action was passed.
            Check.NotNull(boosterSpawn, "You've not passed Action for passive booster spawning");
            DoAfterDelay(delay, boosterSpawn);
        }
        
        private void ShowRoot(bool newShow)
        {
            root.SetActive(newShow);
            var alphaVal = newShow ? 1 : 0;
            for (int itemIdx = 0; itemIdx < images.Length; itemIdx++)
            {
                var color = images[itemIdx].color;
                color.a = alphaVal;
                images[itemIdx].color = color;
            }
        }
    }
}
