/*
 * Activates a particle system's GameObject, plays it, and deactivates it after a delay scheduled
 * on the given behaviour, with optional start and complete callbacks.
 */
using System;
using UnityEngine;

namespace ValroNex.Extensions
{
    public static class ParticleSystemExtention
    {
        public static void PlayAutoSwitching (this ParticleSystem particleSystem, BaseMonoBehaviour behaviour, Action onStart = null, Action onComplete = null)
        {
            var main = particleSystem.main;
            // A looping system has no end, so nothing is played and neither callback runs.
            if (!main.loop)
                PlaySwitching(particleSystem, behaviour, main.duration, onStart, onComplete);
        }

        public static void PlaySwitching (this ParticleSystem particleSystem, BaseMonoBehaviour behaviour, float time, Action onStart = null, Action onComplete = null)
        {
            particleSystem.gameObject.SetActive(true);
            particleSystem.Play();

            onStart?.Invoke();

            behaviour.DoAfterDelay(time, () =>
            {
                // onComplete runs before the object is deactivated.
                onComplete?.Invoke();
                particleSystem.gameObject.SetActive(false);
            });
        }
    }
}
