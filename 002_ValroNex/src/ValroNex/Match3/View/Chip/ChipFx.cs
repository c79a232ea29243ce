/*
 * Holds seven particle effects for chip events, and each has its own Play method that goes through
 * PlayAutoSwitching. All seven objects are switched off in Awake and again when the object goes
 * back to the pool. Within this class, only Enable(true) switches them back on; taking the object
 * from the pool leaves them as they are.
 */
using Discord;
using ValroNex.Extensions;
using ValroNex.GameObjectPooling;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    internal class ChipFX : BaseMonoBehaviour, IChipFX, PooledObject
    {
        [SerializeField] protected ParticleSystem dismiss;
        [SerializeField] protected ParticleSystem createBonus;
        [SerializeField] protected ParticleSystem bonusPending;
        [SerializeField] protected ParticleSystem activatedColorBomb;
        [SerializeField] protected ParticleSystem affectByColorBomb;
        [SerializeField] protected ParticleSystem seekerTarget;
        [SerializeField] protected ParticleSystem createPassiveBooster;

        private void Awake()
        {
            BuildUp();
            EnableFX(false);
        }

        private void Play(ParticleSystem particleSystem)
        {
            Check.NotNull(particleSystem, "ParticleSystem is null");

            particleSystem.PlayAutoSwitching(this);
        }

        public void PlayDismiss()
        {
            Play(dismiss);
        }

        public void PlayCreateBonus()
        {
            Play(createBonus);
        }

        public void PlayBonusPending()
        {
            Play(bonusPending);
        }

        public void PlayActivatedColorBomb()
        {
            Play(activatedColorBomb);
        }

        public void PlayAffectByColorBomb()
        {
            Play(affectByColorBomb);
        }

        public void PlaySeekerTarget()
        {
            Play(seekerTarget);
        }

        public void PlayCreatePassiveBooster()
        {
            Play(createPassiveBooster);
        }

        /// <summary>
        /// Null-guarded, unlike the Play methods. Every particle system found under dismiss,
        /// including dismiss itself, takes the new RGB but keeps its own start alpha. For example,
        /// color (1,0,0,1) over a start alpha of 0.5 gives (1,0,0,0.5).
        /// </summary>
        public void ColorizeDismiss(Color color)
        {
            if (dismiss != null)
            {
                ParticleSystem[] particleSystems = dismiss.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    // main is a module handle, and assigning startColor through it writes to that
                    // particle system.
                    ParticleSystem.MainModule main = particleSystem.main;
                    Color nextColor = color;
                    nextColor.a = main.startColor.color.a;
                    main.startColor = nextColor;
                }
            }
        }

        /// <summary>
        /// Dereferences all seven fields without null checks, so each must be assigned in the
        /// inspector or Awake throws a NullReferenceException.
        /// </summary>
        private void EnableFX(bool newActivate)
        {
            dismiss.gameObject.SetActive(newActivate);
            createBonus.gameObject.SetActive(newActivate);
            bonusPending.gameObject.SetActive(newActivate);
            activatedColorBomb.gameObject.SetActive(newActivate);
            affectByColorBomb.gameObject.SetActive(newActivate);
            seekerTarget.gameObject.SetActive(newActivate);
            createPassiveBooster.gameObject.SetActive(newActivate);
        }

        public void Enable(bool enable)
        {
            EnableFX(enable);
        }

        public void OnGetFromObjectPool()
        {
        }

        public void OnPutIntoObjectPool()
        {
            EnableFX(false);
        }
    }
}
