/*
 * Plays a splash and a light particle effect together and runs a callback after a given duration.
 * SetColor changes only the light emitter's start color, so it has to come before Cast for that
 * cast to use the color. Both emitters stop when the object returns to the pool.
 */
using UnityDI;
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field
{
    public class SplashBehaviour : BaseMonoBehaviour, Splash, GameObjectPooling.PooledObject
    {
        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Splash")]
        protected ParticleSystem splash;

        [GetComponent(ComponentLocation.Self, Location = ComponentLocation.Children, ChildName = "Light 2")]
        protected ParticleSystem lightEmitter;

        public GameObject GameObject { get => gameObject; }

        private void Awake()
        {
            BuildUp();
        }

        public void SetColor(Color color)
        {
            lightEmitter.startColor = color;
        }

        public void Cast(float duration, System.Action action)
        {
            splash.Play();
            lightEmitter.Play();

            // The callback is handed to DoAfterDelay with the full duration. The emitters keep
            // running until pooling stops them.
            DoAfterDelay(duration, action);
        }

        public void OnGetFromObjectPool() { }

        public void OnPutIntoObjectPool()
        {
            splash.Stop();
            lightEmitter.Stop();
        }
    }
}
