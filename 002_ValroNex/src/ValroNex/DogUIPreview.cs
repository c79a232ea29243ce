/*
 * Drives a dog preview that has its own camera. A greeting sets animator triggers for a greeting
 * and for a follow-up static pose, and plays a matching sound. isStaticAnim tracks whether the dog
 * is idling in a static pose; ShowStaticAnim sets it, as does the animator entering the
 * "AfterGreeting" state. That flag decides how forced greetings and taps interrupt. Activate and
 * Deactivate keep a usage count that keeps the camera on while it is above zero.
 */
using System;
using System.Collections.Generic;
using Discord;
using ValroNex.Audio;
using ValroNex.Utils;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace ValroNex
{
    [InjectableSceneObject]
    public class DogUIPreview : BaseMonoBehaviour, StateReporter.IStateEnterHandler
    {
        /// <summary>
        /// Trigger names come from these member names through ToString, so renaming a member needs
        /// the matching animator trigger renamed; Random is not a trigger and means pick one.
        /// </summary>
        public enum GreetingAnimations
        {
            Random = 0,

            Static = 10,
            StaticBreathes,

            Nose = 20,
            Winks,
            Examines,
            Barks,
            Surprised
        }

        [SerializeField]
        protected Animator animatorDog;

        [SerializeField]
        protected Camera camera;

        [Dependency]
        protected AudioManager audioManager;

        private int afterGreetingStateHash;
        private bool isStaticAnim;
        private int cameraUsageEntry;

        protected void Awake()
        {
            afterGreetingStateHash = Animator.StringToHash("AfterGreeting");
            BuildUp();
        }

        public void Activate()
        {
            OnActivateCamera();
        }

        public void Deactivate()
        {
            OnDeactivateCamera();
        }

        public void ShowGreetingAnim(GreetingAnimations type = GreetingAnimations.Random)
        {
            // A greeting always turns the camera on first if no caller has activated it.
            if (cameraUsageEntry == 0)
            {
                Activate();
            }
            var greetingAnim = type != GreetingAnimations.Random ?
                type :
                GetRandomGreetingAnimation();
            var staticAnim = GetRandomStaticAnimation();
            animatorDog.SetTrigger(greetingAnim.ToString());
            animatorDog.SetTrigger(staticAnim.ToString());
            PlayAudio(greetingAnim);
        }

        /// <summary>
        /// Excluding Barks, Random, Static and StaticBreathes leaves Nose, Winks, Examines and
        /// Surprised, so random greetings never bark.
        /// </summary>
        private GreetingAnimations GetRandomGreetingAnimation()
        {
            return EnumTools<GreetingAnimations>.RandomExcluding(
                GreetingAnimations.Barks,
                GreetingAnimations.Random,
                GreetingAnimations.Static,
                GreetingAnimations.StaticBreathes);
        }

        private GreetingAnimations GetRandomStaticAnimation()
        {
            return EnumTools<GreetingAnimations>.RandomExcluding(GetNoStaticAnimations());
        }

        /// <summary>
        /// Collects every value whose name lacks "Static"; excluding these leaves only Static and
        /// StaticBreathes for the follow-up pose.
        /// </summary>
        private GreetingAnimations[] GetNoStaticAnimations()
        {
            var result = new List<GreetingAnimations>();
            foreach (var item in Enum.GetValues(typeof(GreetingAnimations)))
            {
                if (!item.ToString().Contains("Static"))
                {
                    result.Add((GreetingAnimations)item);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Only Barks and Surprised have sounds; every other greeting is silent.
        /// </summary>
        private void PlayAudio(GreetingAnimations type)
        {
            switch (type)
            {
                case GreetingAnimations.Barks:
                    {
                        audioManager.PlayRandomSound("UI_dog_happily_barks");
                        break;
                    }
                case GreetingAnimations.Surprised:
                    {
                        audioManager.PlaySound("UI_dog_cool_suprised");
                        break;
                    }
            }
        }

        public void ShowGreetingForcibly(GreetingAnimations type = GreetingAnimations.Random)
        {
            // In a static pose the "End" trigger lets the animator leave it; otherwise stale
            // triggers are cleared and the state jumps to "Begin" before the new greeting.
            if (isStaticAnim)
            {
                animatorDog.SetTrigger("End");
            }
            else
            {
                ResetAllTriggers();
                animatorDog.Play("Begin");
            }
            ShowGreetingAnim(type);
            isStaticAnim = false;
        }

        public void ShowStaticAnim()
        {
            animatorDog.Play("Static");
            isStaticAnim = true;
        }

        private void ResetAllTriggers()
        {
            foreach (GreetingAnimations item in Enum.GetValues(typeof(GreetingAnimations)))
            {
                // Random is skipped because it names no trigger.
                if (item != GreetingAnimations.Random)
                    animatorDog.ResetTrigger(item.ToString());
            }
        }

        public void OnTapDog()
        {
            // Taps only act while the dog is in a static pose.
            if (isStaticAnim)
            {
                animatorDog.SetTrigger("End");
                ShowGreetingAnim(GreetingAnimations.Random);
                isStaticAnim = false;
            }
        }

        public void OnStateEntered(int nameHash)
        {
            if (nameHash == afterGreetingStateHash)
            {
                isStaticAnim = true;
            }
        }

        private void OnActivateCamera()
        {
            OnCameraUse(cameraUsageEntry + 1);
        }

        private void OnDeactivateCamera()
        {
            OnCameraUse(cameraUsageEntry - 1);
        }

        private void OnCameraUse(int usage)
        {
            // Deactivating at a count of 0 returns early, so the count stays 0 and the camera
            // stays as it is.
            if (cameraUsageEntry == 0 && usage < 0)
            {
                return;
            }
            var valueActivate = usage > 0;
            // Example: a count of 2 drops to 1 on Deactivate and the camera stays on; from 1 it
            // drops to 0 and the camera turns off.
            cameraUsageEntry = Mathf.Clamp(usage, 0, int.MaxValue);
            camera.enabled = valueActivate;
        }

        public void ForcedActivateCamera()
        {
            // This bypasses the count; if the count is 0, a later Deactivate returns early and
            // leaves the camera on.
            camera.enabled = true;
        }
    }
}
