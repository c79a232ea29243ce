/*
 * Starts and stops, as one effect, the particle systems gathered in Awake from this object and its
 * active children. Explode plays each one and Stop stops each one; neither call changes which
 * systems are in the list.
 */
using UnityEngine;

namespace ValroNex.Match3.View.Field
{
    public class TwoColorBombDogBehaviour : BaseMonoBehaviour, TwoColorBombDogFX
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

        public void Explode()
        {
            foreach (var emitter in emitters)
            {
                emitter.Play();
            }
        }

        public void Stop()
        {
            foreach (var emitter in emitters)
            {
                emitter.Stop();
            }
        }
    }
}
