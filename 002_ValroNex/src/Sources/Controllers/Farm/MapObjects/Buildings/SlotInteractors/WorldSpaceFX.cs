/*
 * Collects the particle systems under this object into a dictionary keyed by GameObject name, so
 * Init must run before Play or Emit can find anything. Both look up the name, switch the effect's
 * object on and then start playback or emit a burst.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValroNex.FX
{
    /// <summary>Named particle effects under an object in the world: played once or emitted in bursts.</summary>
    public class WorldSpaceFX : BaseMonoBehaviour
    {
        private readonly Dictionary<string, ParticleSystem> effects = new Dictionary<string, ParticleSystem>();

        public void Init()
        {
            effects.Clear();
            foreach (var effect in GetComponentsInChildren<ParticleSystem>(true))
            {
                // When names repeat, the particle system found last replaces the earlier ones.
                effects[effect.name] = effect;
            }
        }

        public void Play(string key, float duration = 0f)
        {
            ParticleSystem effect;
            // An unknown key, or any key before Init, is ignored.
            if (effects.TryGetValue(key, out effect))
            {
                effect.gameObject.SetActive(true);
                effect.Play();
                // With zero or a negative duration the effect plays until stopped elsewhere;
                // Play("x", 2) calls Stop after 2 seconds.
                if (duration > 0f)
                {
                    DoAfterDelay(duration, () => effect.Stop());
                }
            }
        }

        public void Emit(string key, int count)
        {
            ParticleSystem effect;
            if (effects.TryGetValue(key, out effect))
            {
                effect.gameObject.SetActive(true);
                // Emits count particles at once, whether or not the system is playing.
                effect.Emit(count);
            }
        }
    }
}
