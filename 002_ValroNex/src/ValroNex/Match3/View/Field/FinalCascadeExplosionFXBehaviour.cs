/*
 * Plays and stops a set of particle emitters as one effect placed at a world position. The
 * emitters are collected once in Awake from this object and its active children. Place, Explode
 * and Destroy all work on that fixed list.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
    public class FinalCascadeExplosionFXBehaviour : BaseMonoBehaviour, FinalCascadeExplosionFX
    {
        #region Fields

        private ParticleSystem[] emitters;

        #endregion

        #region Unity events

        private void Awake()
        {
            emitters = GetComponentsInChildren<ParticleSystem>();
        }

        #endregion

        public GameObject GameObject
        {
            get => gameObject;
        }

        public void Place(Vector3 position)
        {
            // This sets the world position, not the local one.
            CachedTransform.position = position;
        }

        public void Explode()
        {
            PlayEmitters();
        }

        /// <summary>
        /// Only stops the emitters; the GameObject itself stays alive.
        /// </summary>
        public void Destroy()
        {
            StopEmitters();
        }

        private void PlayEmitters()
        {
            foreach (var emitter in emitters)
            {
                emitter.Play();
            }
        }

        private void StopEmitters()
        {
            foreach (var emitter in emitters)
            {
                emitter.Stop();
            }
        }
    }
}
