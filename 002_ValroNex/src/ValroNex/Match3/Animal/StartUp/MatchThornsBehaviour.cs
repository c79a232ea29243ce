using UnityDI;
using UnityEngine;
using ValroNex.GameObjectPooling;

namespace ValroNex.Match3.Animal.StartUp
{
    // The thorns that hold the dog at the start of a level; each liberation step breaks them more.
    public class MatchThornsBehaviour : BaseMonoBehaviour, MatchThorns
    {
        [Dependency]
        protected GameObjectPool objectPool;

        private void Awake()
        {
            BuildUp();
        }

        public void Place(Vector3 position, Vector3 rotation)
        {
            CachedTransform.position = position;
            CachedTransform.rotation = Quaternion.Euler(rotation);
        }

        public void Break(int iteration)
        {
            var animator = GetComponentInChildren<Animator>();
            if (animator != null)
            {
                animator.SetInteger("Break", iteration);
            }
        }

        public void Destroy()
        {
            objectPool.Put(gameObject);
        }
    }
}
