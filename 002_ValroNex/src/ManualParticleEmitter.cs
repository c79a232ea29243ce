/*
 * Emit fires a fixed burst from each listed particle system on demand, first switching that
 * system's looping off.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManualParticleEmitter : MonoBehaviour
{
	[System.Serializable]
	public class ParticleSystemInfo
	{
		public ParticleSystem particleSystem;

		/// <summary>
		/// Number of particles emitted per Emit call.
		/// </summary>
		public int particlesCount;
	}

	[SerializeField]
	private List<ParticleSystemInfo> particleSystems = new List<ParticleSystemInfo>();

	public void Emit()
	{
		foreach (ParticleSystemInfo particleSystem in particleSystems)
		{
			particleSystem.particleSystem.loop = false;
			particleSystem.particleSystem.Emit(particleSystem.particlesCount);
		}
	}
}
