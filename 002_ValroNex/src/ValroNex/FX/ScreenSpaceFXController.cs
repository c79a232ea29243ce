/*
 * Scene object that plays the upgrade effect by emitting 100 particles at once from each of its
 * four particle systems.
 */
using UnityEngine;
using Discord;

namespace ValroNex.FX
{
    [InjectableSceneObject]
    public class ScreenSpaceFXController : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem upgradeAnimalParticles;
        [SerializeField]
        private ParticleSystem upgradeAnimalParticles1;
        [SerializeField]
        private ParticleSystem upgradeAnimalParticles2;
        [SerializeField]
        private ParticleSystem upgradeAnimalParticles3;

        public void PlayUpgradeEffect()
        {
            // All four fields must be assigned, since each is used without a null check.
            upgradeAnimalParticles.Emit(100);
            upgradeAnimalParticles1.Emit(100);
            upgradeAnimalParticles2.Emit(100);
            upgradeAnimalParticles3.Emit(100);
        }
    }
}
