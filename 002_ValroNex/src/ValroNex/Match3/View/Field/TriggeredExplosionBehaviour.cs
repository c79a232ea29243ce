/*
 * Plays all particle systems under this object at once, at a given world position. Awake collects
 * them including inactive children.
 */
using UnityEngine;
using UnityDI;

namespace ValroNex.Match3.View.Field
{
    public class TriggeredExplosionBehaviour : BaseMonoBehaviour, TriggeredExplosion
    {
        private ParticleSystem[] fx;

        private void Awake()
        {
            fx = GetComponentsInChildren<ParticleSystem>(true);
        }

        public void Explode()
        {
            for (int i = 0; i < fx.Length; i++)
            {
                fx[i].Play();
            }
        }

        public void Place(Vector2 position)
        {
            // Assigning a Vector2 to position sets the world z to 0.
            gameObject.transform.position = position;
        }
    }
}
