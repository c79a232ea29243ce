/*
 * Step-dust effect that gathers every child ParticleSystem in Awake. Launch plays them all;
 * Destroy stops them and unparents the object from its socket without destroying the GameObject.
 */
using UnityEngine;

namespace ValroNex.Match3.Animal.Little
{
	public class StepFXBehaviour : BaseMonoBehaviour, StepFX
	{
		private ParticleSystem[] emitters;
		
		public GameObject GameObject => gameObject;

		private void Awake()
		{
			emitters = GetComponentsInChildren<ParticleSystem>();
		}

		public void Launch()
		{
			foreach (var emitter in emitters)
			{
				emitter.Play();
			}
		}
		
		public void Destroy()
		{
			foreach (var emitter in emitters)
			{
				emitter.Stop();
			}
			
			CachedTransform.SetParent(null);
		}
	}
}
