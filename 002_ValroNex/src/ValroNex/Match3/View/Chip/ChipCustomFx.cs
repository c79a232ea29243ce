/*
 * Plays a particle effect chosen by a string key from an inspector list of CustomFX entries. A key
 * with no entry does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Discord;
using ValroNex.Extensions;
using UnityEngine;

namespace ValroNex.Match3.View.Chip
{
    public class ChipCustomFX : BaseMonoBehaviour
    {
        [SerializeField] private List<CustomFX> particles;

        public void Play(string type)
        {
            // The first entry whose Type equals the key is used, so later entries with the same
            // key never play. String Equals compares case-sensitively.
            var obj = particles.FirstOrDefault(x => x.Type.Equals(type));

            if (obj != null)
            {
                PlayParticle(obj.Particle);
            }
        }

        private void PlayParticle(ParticleSystem particleSystem)
        {
            Check.NotNull(particleSystem, "ParticleSystem is null");

            particleSystem.PlayAutoSwitching(this);
        }
    }

    [System.Serializable]
    public class CustomFX
    {
        [SerializeField] private string type;
        [SerializeField] private ParticleSystem particle;


        public string Type { get { return type; } }
        public ParticleSystem Particle { get { return particle; } }
    }
}
