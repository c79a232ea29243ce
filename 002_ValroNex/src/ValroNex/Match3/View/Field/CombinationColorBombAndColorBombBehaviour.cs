/*
 * Animates two color bombs merging. Both sprites are set at their source points and tweened to
 * this object's origin, and separate combination and explosion particle systems are started and
 * stopped on request. The sprites and particle systems are looked up by child name, and Hide's
 * effect is reversed when the object returns to the pool.
 */
using UnityEngine;
using DG.Tweening;

namespace ValroNex.Match3.View.Field
{
    class CombinationColorBombAndColorBombBehaviour : BaseMonoBehaviour,
        ICombinationColorBombAndColorBomb, GameObjectPooling.PooledObject
    {
        [GetComponentInChildren(ChildName = "FirstSprite")]
        private SpriteRenderer firstSprite;

        [GetComponentInChildren(ChildName = "SecondSprite")]
        private SpriteRenderer secondSprite;

        [GetComponentInChildren(ChildName = "CombinationParticles")]
        private ParticleSystem combinationParticles;

        [GetComponentInChildren(ChildName = "ExplosionParticles")]
        private ParticleSystem explosionParticles;

        public GameObject GameObject { get => gameObject; }

        public void Awake()
        {
            BuildUp();
        }

        public void PlaceSprites(Vector2 explosionPoint, Vector2 combinationPoint)
        {
            // Subtracting this object's local position makes each sprite start at the given point.
            // For example, an object at (2,1) with explosionPoint (3,1) puts the first sprite at
            // (1,0).
            firstSprite.transform.localPosition = (Vector3) explosionPoint - transform.localPosition;
            secondSprite.transform.localPosition = (Vector3) combinationPoint - transform.localPosition;
        }

        public void Combine(float combineTime)
        {
            // Both sprites end at local zero, which is the combination object's own position.
            firstSprite.transform.DOLocalMove(Vector3.zero, combineTime);
            secondSprite.transform.DOLocalMove(Vector3.zero, combineTime);
        }

        public void PlayCombinationParticles()
        {
            combinationParticles.Play();
        }

        public void StopCombinationParticles()
        {
            combinationParticles.Stop();
        }

        public void PlayExplosionParticles()
        {
            explosionParticles.Play();
        }

        public void StopExplosionParticles()
        {
            explosionParticles.Stop();
        }

        public void Hide()
        {
            firstSprite.gameObject.SetActive(false);
            secondSprite.gameObject.SetActive(false);
        }

        public void OnGetFromObjectPool() { }

        public void OnPutIntoObjectPool()
        {
            // Reverses Hide and stops both particle systems, so a reused instance shows both
            // sprites and no leftover particles.
            firstSprite.gameObject.SetActive(true);
            secondSprite.gameObject.SetActive(true);
            combinationParticles.Stop();
            explosionParticles.Stop();
        }
    }
}
